using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Threading;

namespace Common
{
    /// <summary>
    /// An observable collection that may be changed from any thread: each change runs on the
    /// application's thread (where bound views listen), or under a lock when no application runs.
    /// </summary>
    public class ThreadSafeObservableCollection<T> : ObservableCollection<T>
    {
        private readonly object sync = new object();

        public ThreadSafeObservableCollection()
        {
        }

        /// <summary>
        /// Starts with a copy of the given items; null gives an empty collection.
        /// </summary>
        public ThreadSafeObservableCollection(List<T> items) : base(items ?? new List<T>())
        {
        }

        protected override void InsertItem(int index, T item)
        {
            Run(() => base.InsertItem(index, item));
        }

        protected override void RemoveItem(int index)
        {
            Run(() => base.RemoveItem(index));
        }

        protected override void SetItem(int index, T item)
        {
            Run(() => base.SetItem(index, item));
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            Run(() => base.MoveItem(oldIndex, newIndex));
        }

        protected override void ClearItems()
        {
            Run(() => base.ClearItems());
        }

        private void Run(Action change)
        {
            Dispatcher dispatcher = DispatcherHelper.MainDispatcher;
            if (dispatcher != null && !dispatcher.CheckAccess())
            {
                dispatcher.Invoke(DispatcherPriority.Normal, change);
                return;
            }

            lock (sync)
            {
                change();
            }
        }
    }
}
