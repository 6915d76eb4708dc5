using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;

namespace ZenreVex.Poker
{
    public static class RoomsHelper
    {
        /// <summary>
        /// Declared first because static initialisers run in text order and both fields below read
        /// it.
        /// </summary>
        public static readonly List<Rooms> AllRooms = EnumHelper.GetValues<Rooms>().ToList();

        public static readonly int RoomsCount = AllRooms.Count;

        /// <summary>
        /// A duplicate abbreviation makes ToDictionary throw during type initialisation. Keys
        /// compare case-sensitively.
        /// </summary>
        private static readonly Dictionary<string, Rooms> RoomsByAbbreviation = AllRooms.ToDictionary(x => x.ToAbbreviation());

        public static bool IsRoomAbbreviation(string abbreviation) => abbreviation != null && RoomsByAbbreviation.ContainsKey(abbreviation);

        /// <summary>Throws KeyNotFoundException for an unknown abbreviation; check with IsRoomAbbreviation.</summary>
        public static Rooms RoomFromAbbreviation(string abbreviation) => RoomsByAbbreviation[abbreviation];
    }
}
