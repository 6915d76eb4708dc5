namespace ZenreVex.Common.SearchDialog
{
    /// <summary>
    /// Ranks how well a text matches the searched text: lower is better, int.MaxValue is no match.
    /// </summary>
    public interface ISearchHitPolicy
    {
        int GetHitSearchedTextPriority(string text, string searchedText);
    }
}
