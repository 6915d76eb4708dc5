using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Common
{
    public static class LiveExtensions
    {
        public static bool IsAlmostZero(this double a, double epsilon = 0.00001) => Math.Abs(a) <= epsilon;

        public static double Rounded(this double value, int digits = 0) => Math.Round(value, digits);

        /// <summary>
        /// True once <paramref name="count"/> items match; stops reading there.
        /// </summary>
        public static bool CountAtLeast<T>(this IEnumerable<T> source, int count, Func<T, bool> predicate)
        {
            if (count <= 0)
                return true;

            foreach (var item in source)
            {
                if (predicate(item) && --count == 0)
                    return true;
            }

            return false;
        }

        public static List<TResult> ToList<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector) => source.Select(selector).ToList();

        /// <summary>
        /// Removes every item that matches; returns how many were removed.
        /// </summary>
        public static int Remove<T>(this IList<T> list, Func<T, bool> predicate)
        {
            var removed = 0;
            for (var i = list.Count - 1; i >= 0; i--)
            {
                if (predicate(list[i]))
                {
                    list.RemoveAt(i);
                    removed++;
                }
            }

            return removed;
        }

        public static bool IsLessOrEqual(this double a, double b, double epsilon = 0.00001) => a <= b + epsilon;

        public static bool IsLess(this double a, double b, double epsilon = 0.00001) => a < b - epsilon;

        public static bool IsGreater(this double a, double b, double epsilon = 0.00001) => a > b + epsilon;

        public static bool IsGreaterZero(this double a, double epsilon = 0.00001) => a > epsilon;

        /// <summary>
        /// The items that follow the first occurrence of <paramref name="item"/>; none when it is absent.
        /// </summary>
        public static IEnumerable<T> EnumerateAfter<T>(this IEnumerable<T> source, T item)
        {
            return source.SkipWhile(x => !EqualityComparer<T>.Default.Equals(x, item)).Skip(1);
        }

        public static string ToStringInv(this double value) => value.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// The folder part of a file path; both '\' and '/' separate folders.
        /// </summary>
        public static string GetDirFromPath(this string path)
        {
            var index = path.LastIndexOfAny(new[] { '\\', '/' });
            return index < 0 ? string.Empty : path.Substring(0, index);
        }

        /// <summary>
        /// Creates the folder (and the folders above it) when it doesn't exist yet.
        /// </summary>
        public static void CreateIfNotExists(this string directory) => DirectoryHelper.CreateIfNotExists(directory);

        /// <summary>
        /// Puts a space between two-character cards: "AhKd2c" gives "Ah Kd 2c".
        /// </summary>
        public static string SplitCards(this string cards)
        {
            return string.Join(" ", Enumerable.Range(0, cards.Length / 2).Select(i => cards.Substring(i * 2, 2)));
        }
    }
}
