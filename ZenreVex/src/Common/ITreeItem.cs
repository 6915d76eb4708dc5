namespace ZenreVex.Common
{
    /// <summary>
    /// An item of a folder tree of entities.
    /// </summary>
    public interface ITreeItem
    {
        /// <summary>
        /// The item's path below the tree's root folder.
        /// </summary>
        string GetPartialPath();
    }
}
