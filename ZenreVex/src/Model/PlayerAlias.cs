using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// Several nicknames (of one person, in one or more rooms) whose statistics and notes are
    /// joined. An integrated alias is shown in place of its nicknames (HUD, stats building).
    /// </summary>
    [ProtoContract]
    public class PlayerAlias : MultiEntity, IPlayersProvider
    {
        [ProtoMember(1)]
        private List<AliasPlayer> players = new List<AliasPlayer>();

        [ProtoMember(2)]
        public bool IsIntegrated;

        public List<NicknameRoom> Players
        {
            get => players.Select(x => new NicknameRoom(x.Nickname, x.Room)).ToList();
            set => players = value.Select(x => new AliasPlayer { Nickname = x.Nickname, Room = x.Room }).ToList();
        }

        public IEnumerable<NicknameRoom> GetPlayers() => Players;

        /// <summary>
        /// The room of all its players; null when they are in several rooms or there are none.
        /// </summary>
        public Rooms? GetRoom()
        {
            var rooms = players.Select(x => x.Room).Distinct().ToList();
            return rooms.Count == 1 ? rooms[0] : (Rooms?)null;
        }

        public bool Contains(NicknameRoom player) => players.Any(x => x.Nickname == player.Nickname && x.Room == player.Room);

        [ProtoContract]
        private class AliasPlayer
        {
            [ProtoMember(1)]
            public string Nickname;

            [ProtoMember(2)]
            public Rooms Room;
        }
    }
}
