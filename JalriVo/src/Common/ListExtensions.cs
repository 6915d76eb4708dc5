using System;
using System.Collections.Generic;

namespace JalriVo.Common
{
    public static class ListExtensions
    {
        public const double DefaultEpsilon = 0.00001;

        /// <summary>
        /// Enumerates the whole list once, starting right after <paramref name="index"/> and
        /// wrapping around, so the item at the index comes last. -1 starts from the first item.
        /// </summary>
        public static IEnumerable<T> RoundEnumerateNext<T>(this IList<T> list, int index)
        {
            if (list == null)
                throw new ArgumentNullException(nameof(list));

            var count = list.Count;

            for (int i = 1; i <= count; i++)
            {
                yield return list[(index + i) % count];
            }
        }

        /// <summary>
        /// Index of the first item that matches, or -1.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            if (predicate == null)
                throw new ArgumentNullException(nameof(predicate));

            int index = 0;

            foreach (var item in source)
            {
                if (predicate(item))
                    return index;

                index++;
            }

            return -1;
        }

        public static bool IsAlmostEqual(this double a, double b, double epsilon = DefaultEpsilon)
        {
            return Math.Abs(a - b) <= epsilon;
        }

        public static bool IsAlmostZero(this double a, double epsilon = DefaultEpsilon)
        {
            return a.IsAlmostEqual(0, epsilon);
        }
    }
}
