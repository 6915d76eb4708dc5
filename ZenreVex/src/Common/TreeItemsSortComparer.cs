/*
 * Sorts tree items so folders come before all other items, with folders ordered by folder name and
 * other items by partial path, both ignoring case; the generic overload passes to the object
 * overload so both interfaces use one rule.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;

namespace ZenreVex.Common
{
    public class TreeItemsSortComparer : IComparer, IComparer<ITreeItem>
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Compare(object x, object y)
        {
            if ((y is FolderTreeItem) && (x is FolderTreeItem))
                return string.Compare(x.Cast<FolderTreeItem>().FolderName, y.Cast<FolderTreeItem>().FolderName, StringComparison.OrdinalIgnoreCase);
            // Only one side is a folder here, so the folder sorts first: a folder against a file
            // gives -1, and the reverse gives 1.
            if (x is FolderTreeItem)
                return -1;
            if (y is FolderTreeItem)
                return 1;

            // Neither side is a folder here.
            ITreeItem xitem = x.Cast<ITreeItem>();
            ITreeItem yitem = y.Cast<ITreeItem>();

            return string.Compare(xitem.GetPartialPath(), yitem.GetPartialPath(), StringComparison.OrdinalIgnoreCase);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Compare(ITreeItem x, ITreeItem y)
        {
            return Compare((object)x, (object)y);
        }
    }
}
