using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public static class FEExtensions
    {
        /// <summary>
        /// The item before the last one.
        /// </summary>
        public static T PrevLast<T>(this IList<T> list) => list[list.Count - 2];

        /// <summary>
        /// The largest selected value, or the default of TResult when the sequence is empty.
        /// </summary>
        public static TResult MaxOrDefault<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector) =>
            source.Select(selector).DefaultIfEmpty().Max();
    }
}
