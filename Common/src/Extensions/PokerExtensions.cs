using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public static class PokerExtensions
    {
        public static IEnumerable<T> NotEqual<T>(this IEnumerable<T> source, T value) =>
            source.Where(x => !EqualityComparer<T>.Default.Equals(x, value));

        /// <summary>The items' texts joined with the separator (none when it is null).</summary>
        public static string AggregateToStr<T>(this IEnumerable<T> source, Func<T, string> selector, string separator = null) =>
            string.Join(separator ?? "", source.Select(selector));

        public static string AggregateToStr<T>(this IEnumerable<T> source, string separator = null) =>
            source.AggregateToStr(x => x?.ToString(), separator);

        /// <summary>The items' texts in ordinal order, joined with the separator.</summary>
        public static string SortAndAggregateToStr<T>(this IEnumerable<T> source, Func<T, string> selector, string separator = null) =>
            source.Select(selector).OrderBy(x => x, StringComparer.Ordinal).AggregateToStr(separator);

        /// <summary>The single-bit members of the flags enum that are set in the value, in value order.</summary>
        public static IEnumerable<T> GetFlags<T>(this T value) where T : struct, Enum
        {
            var bits = Convert.ToInt64(value);
            return Enum.GetValues(typeof(T)).Cast<T>().Where(x =>
            {
                var flag = Convert.ToInt64(x);
                return flag != 0 && (flag & (flag - 1)) == 0 && (bits & flag) == flag;
            });
        }
    }
}
