using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public static class ParseExtensions
    {
        public const double DefaultEpsilon = 0.00001;

        public static bool IsAlmostEqual(this double a, double b, double epsilon = DefaultEpsilon)
        {
            // Inclusive bound: a difference of exactly epsilon still counts as equal.
            return Math.Abs(a - b) <= epsilon;
        }

        /// <summary>Sorts the list in place, stably, by the key; returns the same list.</summary>
        public static List<T> SortBy<T, TKey>(this List<T> list, Func<T, TKey> keySelector, IComparer<TKey> comparer = null)
        {
            // OrderBy is stable, so items with equal keys keep their order. The copy is needed
            // because the list is cleared before it is refilled.
            var sorted = list.OrderBy(keySelector, comparer ?? Comparer<TKey>.Default).ToList();
            list.Clear();
            list.AddRange(sorted);
            return list;
        }
    }
}
