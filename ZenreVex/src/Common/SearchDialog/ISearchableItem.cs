namespace ZenreVex.Common.SearchDialog
{
    /// <summary>
    /// An item that the search-in-list dialog finds by its text.
    /// </summary>
    public interface ISearchableItem
    {
        string SearchableText { get; }
    }
}
