/*
 * Turns a table name into a room by reading the text before its first underscore as a room
 * abbreviation; it returns null if the name is null, has no underscore, or starts with an
 * unrecognised abbreviation.
 */
using ZenreVex.Poker;
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.ParseAndProcess
{
    public class PlanetConverterHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rooms? ReadRoomConvertedFrom(string tableName)
        {
            #region Validate

            if (tableName == null)
            {
                return null;
            }

            #endregion

            // Only the first underscore counts, so "XY_1_2" gives the prefix "XY".
            int separatorIndex = tableName.IndexOf('_');

            #region Validate

            if (separatorIndex == -1)
            {
                return null;
            }

            #endregion

            string roomAbbreviation = tableName.Substring(0, separatorIndex);

            #region Validate

            if (!RoomsHelper.IsRoomAbbreviation(roomAbbreviation))
            {
                return null;
            }

            #endregion

            return RoomsHelper.RoomFromAbbreviation(roomAbbreviation);
        }
    }
}
