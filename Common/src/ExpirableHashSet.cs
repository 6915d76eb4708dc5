using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    /// <summary>
    /// A set whose items drop out once their lifetime has passed since they were added.
    /// </summary>
    public class ExpirableHashSet<T>
    {
        private readonly Dictionary<T, DateTime> _expiresAt = new Dictionary<T, DateTime>();
        private readonly TimeSpan _lifetime;

        public ExpirableHashSet(TimeSpan? lifetime = null)
        {
            _lifetime = lifetime ?? TimeSpan.FromHours(1);
        }

        public bool Contains(T item) => _expiresAt.TryGetValue(item, out var at) && at > DateTime.UtcNow;

        /// <summary>Adds the item (or renews it) and forgets the expired ones.</summary>
        public void AddExpirable(T item)
        {
            var now = DateTime.UtcNow;
            foreach (var expired in _expiresAt.Where(x => x.Value <= now).Select(x => x.Key).ToList())
                _expiresAt.Remove(expired);
            _expiresAt[item] = now + _lifetime;
        }
    }
}
