/*
 * Orders positions for preflop. Straddle always sorts last, and every other position sorts by
 * descending enum value.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public class PositionsPreflopComparer : IComparer<Positions>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Compare(Positions x, Positions y)
        {
            if (x == y)
            {
                return 0;
            }

            // The straddle check comes before the numeric comparison, so straddle sorts after
            // every other position whatever its enum value.
            if (x == Positions.Straddle)
            {
                return 1;
            }

            if (y == Positions.Straddle)
            {
                return -1;
            }

            // A higher value returns -1, so it sorts first. For example, if x is greater than y, x
            // comes before y.
            if (x > y)
            {
                return -1;
            }

            return 1;
        }
    }
}
