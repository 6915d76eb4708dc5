/*
 * Extension methods on the Positions flags enum that treat each seat as one bit and a group of
 * seats as a mask. Parsing and abbreviation map single bits to and from text. GetNextPosition,
 * GetNextPositionToTheLeft and GetPositionShifted move around the table by shifting bits or bit
 * indices, and they treat the straddle as a special seat outside the plain shift arithmetic. The
 * in-position checks compare the numeric enum values of two seats. The mask helpers test
 * combinations of seats, and GetDescription and ToStringRepresentation describe a mask as
 * comma-separated text. Nothing is stored between calls, and each method works only on its
 * arguments and the constant masks.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Класс-расширение для enum Positions
    /// </summary>
    public static class PositionExtensions
    {
        // position masks
        public const Positions AllPositions = Positions.Straddle |
                                              Positions.UTG |
                                              Positions.UTG1 |
                                              Positions.UTG2 |
                                              Positions.MP |
                                              Positions.MP1 |
                                              Positions.MP2 |
                                              Positions.CO |
                                              Positions.BTN |
                                              Positions.SB |
                                              Positions.BB;

        /// <summary>
        /// XOR removes Straddle here only because AllPositions already contains it; XOR with a flag
        /// missing from the mask would add that flag instead.
        /// </summary>
        public const Positions AllPositionsExceptStraddle = AllPositions ^ Positions.Straddle;
        public const Positions EarlyPositions = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2;
        /// <summary>
        /// Groups the straddle with the two blinds, while AllPositionsExceptStraddle keeps SB and
        /// BB but drops the straddle.
        /// </summary>
        public const Positions Blinds = Positions.Straddle | Positions.SB | Positions.BB;
        public const Positions BtnCo = Positions.BTN | Positions.CO;
        /// <summary>
        /// Same XOR idea as AllPositionsExceptStraddle: BB is in AllPositions, so XOR clears it.
        /// </summary>
        public const Positions AllExceptBB = AllPositions ^ Positions.BB;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Positions ToPosition(this string str)
        {
            // Matching is case-insensitive because of ToUpper, so "btn" and "Btn" both give BTN. A
            // null string fails in the ToUpper call before the switch runs, and any other
            // unmatched text throws ArgumentException, which carries the input.
            switch (str.ToUpper())
            {
                case "SB":
                    return Positions.SB;
                case "BB":
                    return Positions.BB;
                case "UTG":
                    return Positions.UTG;
                case "UTG1":
                    return Positions.UTG1;
                case "UTG2":
                    return Positions.UTG2;
                case "MP":
                    return Positions.MP;
                case "MP1":
                    return Positions.MP1;
                case "MP2":
                    return Positions.MP2;
                case "CO":
                    return Positions.CO;
                case "BTN":
                    return Positions.BTN;
                case "STRADDLE":
                    return Positions.Straddle;
                default:
                    throw new ArgumentException("ToPosition: " + str);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int DistanceToBtn(this Positions pos)
        {
            // Counts seats from the button: BTN is 0, CO is 1 and so on up to SB at 9, and
            // Straddle shares 7 with UTG. Only single flags are matched, so masks, zero and
            // unlisted values fall through to the NotImplementedException.
            switch (pos)
            {
                case Positions.SB:
                    return 9;
                case Positions.BB:
                    return 8;
                case Positions.UTG:
                    return 7;
                case Positions.UTG1:
                    return 6;
                case Positions.UTG2:
                    return 5;
                case Positions.MP:
                    return 4;
                case Positions.MP1:
                    return 3;
                case Positions.MP2:
                    return 2;
                case Positions.CO:
                    return 1;
                case Positions.BTN:
                    return 0;
                case Positions.Straddle:
                    return 7;
            }

            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToPosAbbr(this Positions pos)
        {
            // Returns null rather than throwing for zero or combined masks. GetDescription
            // concatenates the result, so it adds an empty piece in those cases instead of
            // failing.
            switch (pos)
            {
                case Positions.SB:
                    return "SB";
                case Positions.BB:
                    return "BB";
                case Positions.UTG:
                    return "UTG";
                case Positions.UTG1:
                    return "UTG1";
                case Positions.UTG2:
                    return "UTG2";
                case Positions.MP:
                    return "MP";
                case Positions.MP1:
                    return "MP1";
                case Positions.MP2:
                    return "MP2";
                case Positions.CO:
                    return "CO";
                case Positions.BTN:
                    return "BTN";
                case Positions.Straddle:
                    return "Straddle";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Возвращается сокращение назвнаие для позиции, учитывая что мы не можем называть позицию UTG для 4/5 max игроков
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="tableSize"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToPosAbbr(this Positions pos, int tableSize)
        {
            // At tables of six or fewer seats, MP1 is relabelled "UTG" and MP2 is relabelled "MP".
            // Every other seat, and every seat at a larger table, falls through to the plain
            // abbreviation.
            if (tableSize <= 6)
            {
                if (pos == Positions.MP2)
                    return "MP";

                if (pos == Positions.MP1)
                    return "UTG";
            }

            return ToPosAbbr(pos);
        }

        /// <summary>
        /// Метод для получения позиции, которая стоит на один ход правее
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="tableSize"></param>
        /// <param name="hasStraddle"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Positions GetNextPosition(this Positions pos, int tableSize, bool hasStraddle)
        {
            // Seats are bits 0 to tableSize-1 here. With a straddle, the seat at bit tableSize-2
            // passes to Straddle instead of shifting up; for example, tableSize 6 sends the value
            // 16 to Straddle.
            if (hasStraddle && pos == (Positions) (1 << (tableSize - 2)))
                return Positions.Straddle;

            // Otherwise the next seat is the next higher bit, capped at bit tableSize-1, and past
            // that the order wraps to BB. With tableSize 6, the value 8 gives 16, while 32 gives
            // 64, which exceeds 32 and so returns BB.
            var next = (int) pos << 1;
            if (next <= 1 << (tableSize - 1))
                return (Positions) next;

            return Positions.BB;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Positions GetNextPositionToTheLeft(this Positions pos, int playerCount, bool hasStraddle)
        {
            // Walks the same order backwards. BB goes to the straddle when there is one, and
            // otherwise to the top bit; for example, playerCount 6 gives the value 32.
            if (pos == Positions.BB)
                return hasStraddle ? Positions.Straddle : (Positions) (1 << (playerCount - 1));

            // Straddle steps back to bit playerCount-2, which mirrors the straddle branch of
            // GetNextPosition.
            if (pos == Positions.Straddle)
                return (Positions) (1 << (playerCount - 2));

            // Any other seat moves one bit lower with no wrap, so a seat at bit 0 yields zero.
            return (Positions) ((int) pos >> 1);
        }

        /// <summary>
        /// Признак, находится ли текущая позиция на более поздне когда данной игрока герой
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="herosPos"></param>
        /// <param name="activePlayersCount"></param>
        /// <param name="hasStraddle"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInPosition(this Positions pos, Positions herosPos, int activePlayersCount, bool hasStraddle)
        {
            // The straddle cases are settled first, so neither the two-player rule nor the numeric
            // comparison below ever decides a case that involves a straddle seat.
            if (hasStraddle)
            {
                // straddle в позиции только против блайндов
                if (pos == Positions.Straddle)
                    return herosPos == Positions.BB || herosPos == Positions.SB;

                // герой в straddle: в позиции все, кроме блайндов
                if (herosPos == Positions.Straddle)
                    return pos != Positions.BB && pos != Positions.SB;
            }

            // если осталось 2 игрока, в позиции только SB
            if (activePlayersCount == 2)
                return pos == Positions.SB;

            // позиция не задана
            if ((int) pos == 0 || (int) herosPos == 0)
                return false;

            // BB в позиции против героя в SB
            if (pos == Positions.BB && herosPos == Positions.SB)
                return true;

            // остальные блайнды вне позиции
            if ((int) pos < 4)
                return false;

            // Once the blind checks have passed, a smaller numeric value than the hero's means in
            // position; otherwise the result is true only when the hero's value is 2 or less. For
            // example, pos 8 against hero 16 is true, pos 16 against hero 8 is false, and pos 16
            // against hero 2 is true.
            if ((int) pos < (int) herosPos)
                return true;

            // против героя на блайндах все в позиции
            return (int) herosPos <= 2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInPositionPreflop(this Positions pos, Positions heroPos, bool HasStraddle)
        {
            // Without a straddle, only the numeric values are compared, and a smaller value than
            // the hero's counts as in position.
            if (!HasStraddle)
                return (int) pos < (int) heroPos;

            // для straddle считаем, что он всегда в позиции
            if (pos == Positions.Straddle)
                return true;

            // герой в straddle вне позиции
            if (heroPos == Positions.Straddle)
                return false;

            // With a straddle where neither seat is the straddle, the same numeric comparison as
            // the no-straddle case applies.
            return (int) pos < (int) heroPos;
        }

        /// <summary>
        /// Признак пересечения позиций
        /// </summary>
        /// <param name="pos1"></param>
        /// <param name="pos2"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Intersect(this Positions pos1, Positions pos2)
        {
            if ((int)pos1 == 0 || (int)pos2 == 0)
                return false;

            // True when the two masks share at least one seat, for example Blinds against BB or
            // BtnCo against BTN.
            return (int)(pos1 & pos2) > 0;
        }

        /// <summary>
        /// Признак включения в другую позицию
        /// </summary>
        /// <param name="pos1"></param>
        /// <param name="pos2"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Overlaps(this Positions pos1, Positions pos2)
        {
            // True when every bit of pos2 is already set in pos1, meaning pos2 is a subset of
            // pos1. For example, AllPositions.Overlaps(BtnCo) is true and
            // BtnCo.Overlaps(AllPositions) is false, and a zero pos2 gives true against any mask.
            return (int)(pos1 | pos2) == (int)pos1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDescription(this Positions pos)
        {
            string description = null;
            var utgToMp1 = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1;
            // When all five seats from UTG through MP1 are set, they collapse into one "UTG-MP1"
            // label and are cleared from pos, so the loop below does not list them again.
            if ((pos & utgToMp1) == utgToMp1)
            {
                description = "UTG-MP1,";
                pos ^= utgToMp1;
            }

            // The remaining seats are listed from bit 10 down to bit 0, highest value first, and
            // each is followed by a comma. A bit with no abbreviation adds only the comma, because
            // ToPosAbbr returns null for it.
            for (int i = 10; i >= 0; --i)
            {
                if (((int)pos & (1 << i)) > 0)
                    description = description + ToPosAbbr((Positions)(1 << i)) + ",";
            }

            // At this point the text ends with the comma from the last appended piece. For an
            // empty mask, description is still null when it is passed on.
            return description.CutLastChar();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToStringRepresentation(this Positions positions)
        {
            var posParts = positions.GetFlags().ToList();
            // A single flag uses the enum's own name, and a value with no flags gives null.
            if (posParts.Count == 1)
                return positions.ToString();
            if (posParts.Count == 0)
                return null;
            string res = null;
            // Sorting by negated value puts the largest first, so a flag worth exactly half of the
            // previous one continues a run of adjacent seats.
            posParts.SortBy(x => -(int)x);
            var first = posParts.First();
            var prev = first;
            var last = posParts.Last();
            foreach (var pos in posParts.NotEqual(first))
            {
                // Each flag worth exactly half of the previous one extends the run that starts at
                // first. The last flag is always handled in the branch below, which closes the
                // final run.
                if ((int)prev / (int)pos == 2 && pos != last)
                {
                    prev = pos;
                    continue;
                }
                if (pos == last)
                {
                    res += res != null ? "," : "";
                    // For the values 8, 4, 2, the run grows through 4, and then 2 closes it as
                    // Str(8, 2), which joins the two names with a dash. For 8 and 2 alone, the run
                    // is broken, so the result is Str(8, 8) followed by "," and the name of 2.
                    if ((int)prev / (int)pos == 2)
                        res += Str(first, pos);
                    else
                        res += Str(first, prev) + "," + pos;
                    break;
                }

                // A broken run is written out, with a leading comma when text already exists, and
                // a new run starts at the current flag.
                res += (res != null ? "," : "") + Str(first, prev);
                first = pos;
                prev = pos;
            }
            return res;
        }

        static string Str(Positions a, Positions b)
        {
            // A one-seat run prints a single name, two adjacent values whose ratio is exactly 2
            // print "a,b", and wider runs print "a-b".
            return a != b ? $"{a}{((int)a / (int)b == 2 ? "," : "-")}{b}" : a.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Positions GetPositionShifted(this Positions pos, int delta, int playersCount, bool hasStraddle)
        {
            if (!hasStraddle)
            {
                // Without a straddle, the seat index moves down by delta and wraps once into
                // 0..playersCount-1. For example, index 1, delta 3 and playersCount 6 give -2,
                // which wraps to 4 and returns the value 16.
                var posIndex = GetPositionIndex(pos) - delta;
                if (posIndex < 0)
                    posIndex += playersCount;
                else if (posIndex > playersCount - 1)
                    posIndex -= playersCount;
                return (Positions)(1 << posIndex);
            }
            int index;
            // With a straddle, the straddle seat takes index -1, so the range becomes
            // -1..playersCount-1 and still wraps by playersCount.
            if (pos == Positions.Straddle)
                index = -1;
            else
                index = GetPositionIndex(pos);

            var shifted = index - delta;
            if (shifted < -1)
                shifted += playersCount;
            else if (shifted > playersCount - 1)
                shifted -= playersCount;

            // Both ends of that range stand for the straddle. For example, index 0 with delta 1
            // gives -1, the straddle, and any shift that lands on playersCount-1 also returns
            // Straddle.
            if (shifted == -1 || shifted == playersCount - 1)
                return Positions.Straddle;

            return (Positions)(1 << shifted);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetPositionIndex(this Positions pos)
        {
            // The base-2 logarithm of a single-bit value is its bit index, for example 16 gives 4;
            // the cast truncates the double to an int.
            return (int)Math.Log((double)pos, 2);
        }
    }
}
