using System;
using System.Collections.Generic;
using System.Windows;

namespace Common
{
    public static class HudExtensions
    {
        /// <summary>
        /// The value under the key, or the type's default when the key is absent.
        /// </summary>
        public static TValue GetValue<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary.TryGetValue(key, out var value) ? value : default(TValue);
        }

        /// <summary>The rectangle without the margin on each side (a size never below zero).</summary>
        public static Rect SubsctractMargin(this Rect rect, Thickness margin)
        {
            return new Rect(rect.Left + margin.Left, rect.Top + margin.Top,
                Math.Max(0, rect.Width - margin.Left - margin.Right), Math.Max(0, rect.Height - margin.Top - margin.Bottom));
        }

        /// <summary>
        /// The rectangle with its top edge moved up by the amount (down for a negative amount), the
        /// bottom edge staying; a height that would fall below zero throws.
        /// </summary>
        public static Rect ExtentTop(this Rect rect, double amount)
        {
            return new Rect(rect.Left, rect.Top - amount, rect.Width, rect.Height + amount);
        }

        /// <summary>Inserts the item at the index (an observable list tells its views).</summary>
        public static void InsertAndRefresh<T>(this IList<T> list, int index, T item)
        {
            list.Insert(index, item);
        }
    }
}
