using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common.SearchDialog;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Picks one item of a list by typing: the items whose text matches the typed words are shown
    /// best match first; OK gives the selected one.
    /// </summary>
    public class SearchInListDialogViewModel<T> : ObservableObject, IDialogViewModel<T> where T : class, ISearchableItem
    {
        private readonly List<T> items;
        private readonly bool showAllWhenEmpty;
        private readonly ISearchHitPolicy hitPolicy = new SearchHitPolicyWordByWord();
        private string searchText;
        private T selectedItem;

        /// <param name="showAllWhenEmpty">Whether all items are listed while nothing is typed.</param>
        public SearchInListDialogViewModel(string watermark, IEnumerable<T> itemsToSearch, bool showAllWhenEmpty)
        {
            Watermark = watermark;
            // Copied once; later changes to the source sequence do not reach the dialog.
            items = itemsToSearch.ToList();
            this.showAllWhenEmpty = showAllWhenEmpty;
            FoundItems = new ObservableCollection<T>(showAllWhenEmpty ? items : Enumerable.Empty<T>());
            OkCommand = new RelayCommand(() =>
            {
                DialogResult = SelectedItem;
                DialogSuccess?.Invoke();
            }, () => SelectedItem != null);
            CancelCommand = new RelayCommand(() => DialogCanceled?.Invoke());
        }

        public event Action DialogSuccess;

        public event Action DialogCanceled;

        public T DialogResult { get; private set; }

        public string Watermark { get; }

        public ObservableCollection<T> FoundItems { get; }

        public ICommand OkCommand { get; }

        public ICommand CancelCommand { get; }

        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                RaisePropertyChanged(nameof(SearchText));
                Search();
            }
        }

        public T SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        private void Search()
        {
            FoundItems.Clear();
            // Trimmed and lower-cased before matching; null or blank text counts as nothing typed.
            string searched = SearchText?.Trim().ToLower();
            IEnumerable<T> found = string.IsNullOrEmpty(searched)
                ? (showAllWhenEmpty ? items : Enumerable.Empty<T>())
                : items.Select(x => new { Item = x, Priority = hitPolicy.GetHitSearchedTextPriority(x.SearchableText, searched) })
                    .Where(x => x.Priority != int.MaxValue).OrderBy(x => x.Priority).Select(x => x.Item).ToList();
            found.ForEach(FoundItems.Add);
            // The best match is selected; with no match this is null and OK is disabled.
            SelectedItem = FoundItems.FirstOrDefault();
        }
    }
}
