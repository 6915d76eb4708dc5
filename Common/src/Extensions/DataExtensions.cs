using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public static class DataExtensions
    {
        private static readonly DateTime DateHashStart = new DateTime(2000, 1, 1);

        /// <summary>
        /// The first item that matches, or a new T built from ctorArgs and added to the list.
        /// </summary>
        public static T GetOrCreate<T>(this List<T> list, Func<T, bool> predicate, params object[] ctorArgs)
        {
            foreach (T item in list.Where(predicate))
                return item;

            var created = (T)Activator.CreateInstance(typeof(T), ctorArgs);
            list.Add(created);
            return created;
        }

        /// <summary>
        /// The value of the key, or a new TValue added under it.
        /// </summary>
        public static TValue GetOrCreate<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key) where TValue : new()
        {
            if (!dictionary.TryGetValue(key, out TValue value))
                dictionary.Add(key, value = new TValue());
            return value;
        }

        /// <summary>
        /// The day as a number: days since 2000-01-01, so a later day has a greater hash.
        /// </summary>
        public static ushort ToDateHash(this DateTime date)
        {
            return (ushort)(date.Date - DateHashStart).TotalDays;
        }
    }
}
