namespace ZenreVex.Model.Actions
{
    /// <summary>Told what the user does in a search box.</summary>
    public interface ISearchBoxObserver
    {
        void OnSearchStarted();
        void OnSearchCompleted();
        void OnSearchedTextChanged(string searchedText);
    }
}
