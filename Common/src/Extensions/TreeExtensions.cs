using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Common
{
    public static class TreeExtensions
    {
        /// <summary>
        /// The items in order, keeping the first of those with equal keys; hashSelector gives a hash
        /// that equal keys share.
        /// </summary>
        public static IEnumerable<T> DistinctBy<T>(this IEnumerable<T> source, Func<T, IComparable> keySelector, Func<T, int> hashSelector)
        {
            var seen = new Dictionary<int, List<IComparable>>();
            foreach (var item in source)
            {
                var key = keySelector(item);
                var hash = hashSelector(item);
                if (!seen.TryGetValue(hash, out var keys))
                    seen[hash] = keys = new List<IComparable>();
                if (keys.Exists(x => x.CompareTo(key) == 0))
                    continue;
                keys.Add(key);
                yield return item;
            }
        }

        /// <summary>
        /// The element in a scroll viewer on a dark background that scrolls vertically (and, unless
        /// turned off, horizontally) when the element is larger than the room given.
        /// </summary>
        public static ScrollViewer PackedIntoDarkScrollViewer(this FrameworkElement element, bool horizontalScrolling = true)
        {
            return new ScrollViewer
            {
                Content = element,
                Background = Brushes.Black,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = horizontalScrolling ? ScrollBarVisibility.Auto : ScrollBarVisibility.Disabled
            };
        }
    }
}
