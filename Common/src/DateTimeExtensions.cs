/*
 * Date helpers: a tolerance comparison and a start-of-week calculation.
 */
using System;
using System.Runtime.CompilerServices;

namespace Common
{
    public static class DateTimeExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AlmostEqual(this DateTime dateTime, DateTime other, double deviationMs = 1)
        {
            // The comparison is strict, so a gap exactly equal to deviationMs is not equal.
            return Math.Abs((dateTime - other).TotalMilliseconds) < deviationMs;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime StartOfWeek(this DateTime dt, DayOfWeek startOfWeek)
        {
            var offset = dt.DayOfWeek - startOfWeek;
            // Example: a Sunday with a Monday start gives 0 - 1 = -1, which becomes 6 days back.
            if (offset < 0)
                offset += 7;

            var result = dt.AddDays(-1 * offset);
            return result.Date;
        }
    }
}
