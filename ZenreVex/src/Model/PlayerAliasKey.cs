using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// Whose statistics or notes: an alias (AliasId not 0) or a single nickname in a room.
    /// </summary>
    public struct PlayerAliasKey : IEquatable<PlayerAliasKey>
    {
        public int AliasId;

        public NicknameRoom SinglePlayer;

        public bool IsAlias => AliasId != 0;

        /// <summary>
        /// The alias name or the nickname, read from the alias store each time; an unknown alias
        /// throws.
        /// </summary>
        public string TitleUncachedOrThrow => IsAlias ? AliasId.GetEntityOrThrow<PlayerAlias>().Name : SinglePlayer.Nickname;

        public static PlayerAliasKey FromSinglePlayer(NicknameRoom player) => new PlayerAliasKey { SinglePlayer = player };

        public static PlayerAliasKey FromSinglePlayer(string nickname, Rooms room) => FromSinglePlayer(new NicknameRoom(nickname, room));

        /// <summary>
        /// The nickname is this player, or one of the alias's players (in any of its rooms).
        /// </summary>
        public bool ContainsPlayerUncached(string nickname)
        {
            return IsAlias
                ? AliasId.GetEntityOrThrow<PlayerAlias>().Players.Any(x => x.Nickname == nickname)
                : SinglePlayer.Nickname == nickname;
        }

        public bool Equals(PlayerAliasKey other) => IsAlias ? AliasId == other.AliasId : !other.IsAlias && SinglePlayer.Equals(other.SinglePlayer);

        public override bool Equals(object obj) => obj is PlayerAliasKey other && Equals(other);

        public override int GetHashCode() => IsAlias ? AliasId : SinglePlayer.GetHashCode();

        public override string ToString() => IsAlias ? "alias " + AliasId : SinglePlayer.ToString();
    }

    public static class PlayerAliasKeyExtensions
    {
        public static PlayerAliasKey ToPlayerAliasKey(this NicknameRoom player) => PlayerAliasKey.FromSinglePlayer(player);

        public static PlayerAliasKey ToPlayerAliasKey(this string nickname, Rooms room) => PlayerAliasKey.FromSinglePlayer(nickname, room);

        /// <summary>
        /// The player alone, as an alias gives its players (GetPlayers).
        /// </summary>
        public static IEnumerable<NicknameRoom> GetPlayers(this NicknameRoom player) => new[] { player };
    }
}
