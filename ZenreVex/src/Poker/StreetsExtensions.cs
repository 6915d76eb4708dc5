/*
 * Converts the Streets enum to and from the short codes "PF", "F", "T" and "R", to full display
 * names, to and from a second enum Street, and to a HandStage or a numeric index. NextStreet and
 * PreviousStreet step through the order preflop, flop, turn, river and return null past either
 * end. Each method is a stand-alone switch with no shared state.
 */
using JalriVo;
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
    public static class StreetsExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Streets ToStreet(this string streetStr)
        {
            // Matching is exact and case-sensitive, unlike ToPosition for seats. A null or unknown
            // string, including a lowercase code, falls through to the ArgumentException, which
            // quotes the input.
            switch (streetStr)
            {
                case "PF":
                    return Streets.Preflop;
                case "F":
                    return Streets.Flop;
                case "T":
                    return Streets.Turn;
                case "R":
                    return Streets.River;
            }

            throw new ArgumentException(string.Format("Can't convert \"{0}\" to Street", streetStr));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToShortAbbr(this Streets street)
        {
            // Produces the same codes that ToStreet(string) parses, so the two round-trip. Any
            // other value throws here, whereas ToLongAbbr returns null for it.
            switch (street)
            {
                case Streets.Flop:
                    return "F";
                case Streets.Turn:
                    return "T";
                case Streets.River:
                    return "R";
                case Streets.Preflop:
                    return "PF";
                default:
                    throw new NotImplementedException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToLongAbbr(this Streets street)
        {
            switch (street)
            {
                case Streets.Flop:
                    return "Flop";
                case Streets.Turn:
                    return "Turn";
                case Streets.River:
                    return "River";
                case Streets.Preflop:
                    return "Preflop";
                default:
                    return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Streets? NextStreet(this Streets street)
        {
            // River has no next street and returns null, so a caller can step forward until it
            // gets null. Values outside the four streets throw NotImplementedException.
            switch (street)
            {
                case Streets.Preflop:
                    return Streets.Flop;
                case Streets.Flop:
                    return Streets.Turn;
                case Streets.Turn:
                    return Streets.River;
                case Streets.River:
                    return null;
                default:
                    throw new NotImplementedException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Streets? PreviousStreet(this Streets street)
        {
            // Preflop has no previous street and returns null. Values outside the four streets
            // throw InvalidOperationException, a different exception type from the one NextStreet
            // throws.
            switch (street)
            {
                case Streets.Preflop:
                    return null;
                case Streets.Flop:
                    return Streets.Preflop;
                case Streets.Turn:
                    return Streets.Flop;
                case Streets.River:
                    return Streets.Turn;
                default:
                    throw new InvalidOperationException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Streets ToStreets(this Street street)
        {
            // Maps Street onto Streets case by case instead of casting, so the result does not
            // depend on the two enums having the same underlying numbers.
            switch (street)
            {
                case Street.Preflop:
                    return Streets.Preflop;
                case Street.Flop:
                    return Streets.Flop;
                case Street.Turn:
                    return Streets.Turn;
                case Street.River:
                    return Streets.River;
                default:
                    throw new InvalidOperationException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Street ToStreet(this Streets street)
        {
            // The inverse of ToStreets above; any value outside the four streets throws.
            switch (street)
            {
                case Streets.Preflop:
                    return Street.Preflop;
                case Streets.Flop:
                    return Street.Flop;
                case Streets.Turn:
                    return Street.Turn;
                case Streets.River:
                    return Street.River;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Метод для того, чтобы определить в какой стадии игры находится текущая улица
        /// </summary>
        /// <param name="street"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandStage ToHandStage(this Streets street)
        {
            // Only Preflop maps to HandStage.Preflop; every other value, including undefined ones,
            // counts as Postflop.
            return street == Streets.Preflop ? HandStage.Preflop : HandStage.Postflop;
        }

        /// <summary>
        /// Метод для возвращения индекса улицы
        /// </summary>
        /// <param name="street"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetStreetIndex(this Streets street)
        {
            // Preflop is fixed at index 0. Every other street gets its underlying value minus 2,
            // so, for example, an underlying value of 5 gives index 3.
            if (street == Streets.Preflop)
                return 0;

            return (int) street - 2;
        }
    }
}
