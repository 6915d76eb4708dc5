using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace ZenreVex.Common.Controls.ViewModels
{
    /// <summary>
    /// A list whose items are loaded from their models (Source) one by one, a portion at a time,
    /// as the user scrolls. An item that fails to load (LoadItem gives null) stops the loading
    /// when BreakOnFails, else it is skipped.
    /// </summary>
    public abstract class ScrollableLazyObservableCollection<TModel, TItem> : ObservableCollection<TItem> where TItem : class
    {
        private int generation;

        public List<TModel> Source { get; set; } = new List<TModel>();

        /// <summary>Index in Source of the next model to load.</summary>
        public int NextIndex { get; private set; }

        public int PortionSize { get; set; } = 20;

        public bool BreakOnFails { get; set; } = true;

        /// <summary>Set to stop the loading in progress; the next LoadFirstPortion starts afresh.</summary>
        public bool CancelLoadingRequested { get; set; }

        public bool HasMoreItems => NextIndex < Source.Count;

        protected ScrollableLazyObservableCollection()
        {
        }

        protected ScrollableLazyObservableCollection(IEnumerable<TModel> source)
        {
            Source = source?.ToList() ?? new List<TModel>();
        }

        public abstract TItem LoadItem(TModel model);

        /// <summary>
        /// Loads the next model that gives an item, adds the item and returns it; null at the end
        /// of Source, on cancelling, or on a failed item when BreakOnFails.
        /// </summary>
        public virtual async Task<TItem> LoadNextAsync()
        {
            int startGeneration = generation;
            while (!CancelLoadingRequested && NextIndex < Source.Count)
            {
                TModel model = Source[NextIndex++];
                TItem item = await Task.Run(() => LoadItem(model));
                if (CancelLoadingRequested || startGeneration != generation)
                    return null;
                if (item != null)
                {
                    Add(item);
                    return item;
                }
                if (BreakOnFails)
                    return null;
            }
            return null;
        }

        /// <summary>Starts again from the first model (the items already shown stay) and loads a portion.</summary>
        public Task LoadFirstPortion()
        {
            generation++;
            CancelLoadingRequested = false;
            NextIndex = 0;
            return LoadNextPortion();
        }

        public async Task LoadNextPortion()
        {
            for (int i = 0; i < PortionSize; i++)
                if (await LoadNextAsync() == null)
                    break;
        }
    }
}
