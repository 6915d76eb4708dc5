using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public static class PMExtensions
    {
        /// <summary>
        /// Appends the value to the key's list, creating the list for a new key.
        /// </summary>
        public static void AddOrAddToList<TKey, TValue>(this IDictionary<TKey, List<TValue>> dictionary, TKey key, TValue value)
        {
            if (!dictionary.TryGetValue(key, out var list))
                dictionary.Add(key, list = new List<TValue>());
            list.Add(value);
        }

        /// <summary>
        /// Removes every entry that matches; returns how many.
        /// </summary>
        public static int RemoveAll<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, Func<KeyValuePair<TKey, TValue>, bool> match)
        {
            var keys = dictionary.Where(match).Select(x => x.Key).ToList();
            keys.ForEach(x => dictionary.Remove(x));
            return keys.Count;
        }
    }
}
