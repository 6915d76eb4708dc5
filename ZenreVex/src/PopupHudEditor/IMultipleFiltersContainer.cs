using System.Collections.Generic;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// An editor element holding several filters (popup, tab, stats table).
    /// </summary>
    public interface IMultipleFiltersContainer
    {
        IEnumerable<int> GetFilterIds();

        IEnumerable<IFilterContainer> GetAllFilterContainers();
    }

    /// <summary>
    /// An element whose rendered size its view model keeps (ActualWidth, ActualHeight).
    /// </summary>
    public interface IActualSizeObserver
    {
    }
}
