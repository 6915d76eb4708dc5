namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Decides what gets selected when the user clicks an item inside it.
    /// </summary>
    public interface ISelectionScope
    {
        void OnSelectionInitiated(SelectionInitiatedArgs args);
    }
}
