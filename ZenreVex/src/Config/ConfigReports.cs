using System;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;
using ZenreVex.DataView;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// The Reports window's choices: the cash or tournament tab, and the player (or alias, by id;
    /// 0 when a player is chosen) the reports were last built for.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigReports : SingleFileObject<ConfigReports>
    {
        private static ConfigReports instance;

        [ProtoMember(1, IsRequired = true)]
        public bool IsCashReportsSelected = true;
        [ProtoMember(2)]
        private string lastPlayerNickname;
        [ProtoMember(3)]
        private Rooms lastPlayerRoom;
        [ProtoMember(4)]
        public int LastSelectedAliasId;
        [ProtoMember(5)]
        public ReportFiltersStateInfo FiltersState;

        public NicknameRoom? LastSelectedPlayer
        {
            get => lastPlayerNickname == null ? (NicknameRoom?)null : new NicknameRoom(lastPlayerNickname, lastPlayerRoom);
            set
            {
                lastPlayerNickname = value?.Nickname;
                lastPlayerRoom = value?.Room ?? default(Rooms);
            }
        }

        public static ConfigReports I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigReports().Load()); }
    }
}
