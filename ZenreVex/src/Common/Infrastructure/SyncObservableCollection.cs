/*
 * Keeps an ObservableCollection of converted values in step with a source collection through its
 * change events. Added items are converted with the public Converter and inserted at matching
 * positions. Removals delete the same number of items at the same index, and a reset clears the
 * copy and adds any items it carries.
 */
#region

using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;

#endregion

namespace ZenreVex.Common.Infrastructure
{
    public class SyncObservableCollection<TIn, TOut> : ObservableCollection<TOut>
    {
        private readonly ObservableCollection<TIn> sourceObservableCollection;

        public SyncObservableCollection(ObservableCollection<TIn> sourceObservableCollection)
        {
            this.sourceObservableCollection = sourceObservableCollection;
            sourceObservableCollection.CollectionChanged += sourceObservableCollection_CollectionChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void sourceObservableCollection_CollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    for (var i = 0; i < e.NewItems.Count; i++)
                    {
                        // Inserting at NewStartingIndex + i keeps positions aligned, e.g. two
                        // items added at index 3 land at 3 and 4.
                        Insert(e.NewStartingIndex + i, Converter.Convert((TIn) e.NewItems[i]));
                    }

                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    for (var i = 0; i < e.OldItems.Count; i++)
                    {
                        // Each removal shifts later items down, so removing at the same index
                        // OldItems.Count times deletes the whole range.
                        RemoveAt(e.OldStartingIndex);
                    }

                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    Clear();
                    if (e.NewItems != null)
                    {
                        for (var i = 0; i < e.NewItems.Count; i++)
                        {
                            Add(Converter.Convert((TIn) e.NewItems[i]));
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Must be assigned before the source raises Add, or Reset with items, since the handler
        /// calls it without a check.
        /// </summary>
        public IConverter<TIn, TOut> Converter;
    }
}
