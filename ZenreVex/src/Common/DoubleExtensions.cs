using System;

namespace ZenreVex.Common
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// Rounds away the floating-point deviation of a computed value (29.999999997 gives 30).
        /// </summary>
        public static double RoundDeviation(this double value) => Math.Round(value, 6);

        /// <summary>
        /// Called by its class name; not an extension, so that it does not clash with the
        /// IsAlmostZero extensions of Common and JalriVo.Common in files that import those too.
        /// </summary>
        public static bool IsAlmostZero(double value, double epsilon) => Math.Abs(value) <= epsilon;
    }
}
