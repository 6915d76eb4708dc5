using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The filter groups chosen for one street of the postflop diagram, in their shown order.
    /// </summary>
    public class SelectedFilterGroupsViewModel : ListViewModel<FilterGroup, MultiEntityViewModel<FilterGroup>>
    {
        public SelectedFilterGroupsViewModel(List<FilterGroup> groups, UndoRedoManager undoRedoManager) : base(groups, undoRedoManager, null)
        {
        }
    }
}
