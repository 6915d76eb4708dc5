using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A list of filters (display conditions' including and excluding filters): a filter dropped
    /// on it is added once.
    /// </summary>
    public class FiltersListViewModel : ListViewModel<Filter, MultiEntityViewModel<Filter>>, IDropReceiver<Filter>
    {
        public FiltersListViewModel(List<Filter> filters) : base(filters, null, null)
        {
        }

        public void Receive(Filter data)
        {
            if (OnDragOver(data))
            {
                Add(data);
            }
        }

        public bool OnDragOver(Filter dragData)
        {
            return Items.All(x => x.Id != dragData.Id);
        }
    }
}
