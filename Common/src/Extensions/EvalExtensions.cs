using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public static class EvalExtensions
    {
        /// <summary>True when no item occurs twice.</summary>
        public static bool IsDistinct<T>(this IEnumerable<T> source)
        {
            var list = source.ToList();
            return list.Distinct().Count() == list.Count;
        }

        /// <summary>Adds the value to the key's value, or adds the key with it.</summary>
        public static void AddOrIncrement<TKey>(this IDictionary<TKey, int> dictionary, TKey key, int value)
        {
            dictionary.TryGetValue(key, out var old);
            dictionary[key] = old + value;
        }

        public static void AddOrIncrement<TKey>(this IDictionary<TKey, double> dictionary, TKey key, double value)
        {
            dictionary.TryGetValue(key, out var old);
            dictionary[key] = old + value;
        }
    }
}
