using System.IO;

namespace ZenreVex.Common
{
    /// <summary>
    /// A folder of a tree of entities.
    /// </summary>
    public class FolderTreeItem : ITreeItem
    {
        public FolderTreeItem(string folderName, string parentPath = null)
        {
            FolderName = folderName;
            ParentPath = parentPath;
        }

        public string FolderName { get; set; }

        /// <summary>
        /// The partial path of the folder that holds this one; null at the root.
        /// </summary>
        public string ParentPath { get; set; }

        public string GetPartialPath()
        {
            return string.IsNullOrEmpty(ParentPath) ? FolderName : Path.Combine(ParentPath, FolderName);
        }
    }
}
