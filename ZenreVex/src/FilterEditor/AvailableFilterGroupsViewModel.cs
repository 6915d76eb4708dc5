using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The filter groups that can be added to a street of the postflop diagram.
    /// </summary>
    public class AvailableFilterGroupsViewModel : ListViewModel<FilterGroup, MultiEntityViewModel<FilterGroup>>
    {
        public AvailableFilterGroupsViewModel(List<FilterGroup> groups) : base(groups, null, null)
        {
        }
    }
}
