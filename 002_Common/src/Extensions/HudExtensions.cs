using System.Collections.Generic;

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
    }
}
