/*
 * Orders seat states by how many seats each lies before a reference seat around the table. The
 * largest distance comes first, so the reference seat sorts last.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace JalriVo
{
    public partial class DynamicSeatSorterByDistance : IComparer<LiveDynamicSeatState>
    {
        private readonly int BetterSeatNmb;
        private readonly int TableSize;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Compare(LiveDynamicSeatState x, LiveDynamicSeatState y)
        {
            if (x == null)
                throw new ArgumentNullException("x");

            if (y == null)
                throw new ArgumentNullException("y");

            var distance1 = CalculatePositionDistance(x.SeatNmb, BetterSeatNmb, TableSize);
            var distance2 = CalculatePositionDistance(y.SeatNmb, BetterSeatNmb, TableSize);

            // Negation sorts descending: with table size 6 and reference seat 2, seat 3 has
            // distance 5 and comes first, seat 1 has distance 1, and seat 2 has distance 0 and
            // comes last.
            return -distance1.CompareTo(distance2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int CalculatePositionDistance(int a, int b, int tableSize)
        {
            // A negative difference is wrapped once, giving 0..tableSize-1 when both seats are in
            // 1..tableSize.
            int diff = b - a;

            if (diff < 0)
                diff += tableSize;

            return diff;
        }
    }
}
