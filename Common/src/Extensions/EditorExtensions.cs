using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Common
{
    /// <summary>
    /// Helpers of the popup/HUD editor's view models.
    /// </summary>
    public static class EditorExtensions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source) => new ObservableCollection<T>(source);

        public static ObservableCollection<TResult> ToObservableCollection<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector) =>
            new ObservableCollection<TResult>(source.Select(selector));

        public static void AddIfNotContains<T>(this ICollection<T> collection, T item)
        {
            if (!collection.Contains(item))
            {
                collection.Add(item);
            }
        }

        public static void RemoveIfExists<T>(this ICollection<T> collection, T item)
        {
            if (collection.Contains(item))
            {
                collection.Remove(item);
            }
        }

        /// <summary>
        /// Position and size rounded to whole units; an auto (NaN) size stays NaN.
        /// </summary>
        public static Rect Rounded(this Rect rect) => new Rect(Math.Round(rect.X), Math.Round(rect.Y), Math.Round(rect.Width), Math.Round(rect.Height));

        public static Rect Shift(this Rect rect, double deltaX, double deltaY) => new Rect(rect.X + deltaX, rect.Y + deltaY, rect.Width, rect.Height);

        /// <summary>
        /// True when the two areas share some inner part (touching edges don't count).
        /// </summary>
        public static bool OverlayedBy(this Rect rect, Rect other) =>
            rect.Left < other.Right && other.Left < rect.Right && rect.Top < other.Bottom && other.Top < rect.Bottom;
    }
}
