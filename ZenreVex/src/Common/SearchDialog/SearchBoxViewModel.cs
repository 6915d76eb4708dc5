using Common;
using ZenreVex.Model.Actions;

namespace ZenreVex.Common.SearchDialog
{
    /// <summary>
    /// A search box: typing text starts a search for it; clearing the text ends the search.
    /// </summary>
    public class SearchBoxViewModel : ObservableObject
    {
        private readonly ISearchBoxObserver observer;
        private string searchedText;

        public SearchBoxViewModel(ISearchBoxObserver observer)
        {
            this.observer = observer;
        }

        public string SearchedText
        {
            get => searchedText;
            set
            {
                // Setting the same text again does nothing, so the observer is not told twice.
                if (searchedText == value)
                    return;
                searchedText = value;
                RaisePropertyChanged();
                // Whitespace-only text counts as cleared. Otherwise every change restarts the
                // search with the trimmed text, while SearchedText keeps the text untrimmed.
                if (string.IsNullOrWhiteSpace(value))
                {
                    observer.OnSearchCompleted();
                }
                else
                {
                    observer.OnSearchStarted();
                    observer.OnSearchedTextChanged(value.Trim());
                }
            }
        }
    }
}
