using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Values by key, each loaded once on first request and kept until removed or cleared. Either
    /// a subclass overrides LoadItem, or a loader is given.
    /// </summary>
    public class KeyValueCache<TKey, TValue> : IItemLoader<TKey, TValue>
    {
        private readonly IItemLoader<TKey, TValue> loader;

        /// <summary>
        /// Lock it for every access.
        /// </summary>
        protected readonly Dictionary<TKey, TValue> CachedItems = new Dictionary<TKey, TValue>();

        public KeyValueCache()
        {
        }

        public KeyValueCache(IItemLoader<TKey, TValue> loader)
        {
            this.loader = loader;
        }

        public virtual TValue LoadItem(TKey key)
        {
            return loader.LoadItem(key);
        }

        /// <summary>
        /// The cached value, else the loaded one, which is cached.
        /// </summary>
        public virtual TValue GetItem(TKey key)
        {
            lock (CachedItems)
            {
                if (CachedItems.TryGetValue(key, out var value))
                    return value;
                value = LoadItem(key);
                CachedItems.Add(key, value);
                return value;
            }
        }

        public bool IsCached(TKey key)
        {
            lock (CachedItems)
                return CachedItems.ContainsKey(key);
        }

        public void RemoveFromCache(TKey key)
        {
            lock (CachedItems)
                CachedItems.Remove(key);
        }

        public virtual void Clear()
        {
            lock (CachedItems)
                CachedItems.Clear();
        }
    }
}
