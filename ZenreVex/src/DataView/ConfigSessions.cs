using System;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The Sessions window's choices: cash or tournament sessions, the date range, and the player
    /// (or alias, by id; 0 when a player is chosen) last shown.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigSessions : SingleFileObject<ConfigSessions>
    {
        private static ConfigSessions instance;

        [ProtoMember(1)]
        public bool IsTourniesSessionsSelected;
        [ProtoMember(2)]
        public ReportDateRange DateRange = new ReportDateRange { AllTime = true, DateEnds = DateTime.Now };
        [ProtoMember(3)]
        private string lastPlayerNickname;
        [ProtoMember(4)]
        private Rooms lastPlayerRoom;
        [ProtoMember(5)]
        public int LastSelectedAliasId;

        public NicknameRoom? LastSelectedPlayer
        {
            get => lastPlayerNickname == null ? (NicknameRoom?)null : new NicknameRoom(lastPlayerNickname, lastPlayerRoom);
            set
            {
                lastPlayerNickname = value?.Nickname;
                lastPlayerRoom = value?.Room ?? default(Rooms);
            }
        }

        public static ConfigSessions I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigSessions().Load()); }
    }
}
