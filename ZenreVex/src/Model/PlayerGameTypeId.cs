using System;

namespace ZenreVex.Model
{
    /// <summary>
    /// A player (or alias) in one game type, e.g. the key of the badges cache.
    /// </summary>
    public struct PlayerGameTypeId : IEquatable<PlayerGameTypeId>
    {
        public PlayerAliasKey PlayerAliasKey;

        public short GameTypeId;

        public bool Equals(PlayerGameTypeId other) => PlayerAliasKey.Equals(other.PlayerAliasKey) && GameTypeId == other.GameTypeId;

        public override bool Equals(object obj) => obj is PlayerGameTypeId other && Equals(other);

        public override int GetHashCode() => unchecked(PlayerAliasKey.GetHashCode() * 397 ^ GameTypeId);
    }
}
