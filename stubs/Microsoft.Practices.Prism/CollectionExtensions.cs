// Stand-in for Prism 4 (namespace Microsoft.Practices.Prism), which no package registry serves: only the members this project calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Practices.Prism
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Adds the items one by one, in order, so an ObservableCollection raises one change per
        /// item. The sequence is enumerated once.
        /// </summary>
        public static Collection<T> AddRange<T>(this Collection<T> collection, IEnumerable<T> items)
        {
            if (collection == null)
                throw new ArgumentNullException(nameof(collection));
            if (items == null)
                throw new ArgumentNullException(nameof(items));

            foreach (T item in items)
            {
                collection.Add(item);
            }
            return collection;
        }
    }
}
