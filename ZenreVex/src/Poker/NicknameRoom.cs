using System;
using System.Collections.Generic;

namespace ZenreVex.Poker
{
    /// <summary>A player identified by nickname within one room.</summary>
    public struct NicknameRoom : IEquatable<NicknameRoom>, IPlayersProvider
    {
        public readonly string Nickname;
        public readonly Rooms Room;

        public NicknameRoom(string nickname, Rooms room)
        {
            Nickname = nickname;
            Room = room;
        }

        /// <summary>
        /// Nicknames compare ordinally and case-sensitively, so "Bob" and "bob" are different
        /// players.
        /// </summary>
        public bool Equals(NicknameRoom other) => Nickname == other.Nickname && Room == other.Room;

        public override bool Equals(object obj) => obj is NicknameRoom other && Equals(other);

        /// <summary>
        /// A null nickname hashes as 0, so default(NicknameRoom) still works as a key.
        /// </summary>
        public override int GetHashCode() => unchecked(((Nickname?.GetHashCode() ?? 0) * 397) ^ (int) Room);

        public override string ToString() => Nickname + " (" + Room + ")";

        /// <summary>
        /// Lets a single player be passed wherever a player set is expected.
        /// </summary>
        public IEnumerable<NicknameRoom> GetPlayers() => new[] { this };
    }

    public static class NicknameRoomExtensions
    {
        public static NicknameRoom ToNicknameRoom(this string nickname, Rooms room) => new NicknameRoom(nickname, room);
    }
}
