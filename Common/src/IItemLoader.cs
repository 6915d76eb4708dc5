namespace Common
{
    /// <summary>
    /// Loads the value of one key, e.g. from a file or the database; what KeyValueCache caches.
    /// </summary>
    public interface IItemLoader<TKey, TValue>
    {
        TValue LoadItem(TKey key);
    }
}
