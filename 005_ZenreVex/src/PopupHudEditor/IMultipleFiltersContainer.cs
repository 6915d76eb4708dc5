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
    /// Told the size the view gave to the element.
    /// </summary>
    public interface IActualSizeObserver
    {
        void OnActualSizeChanged(double actualWidth, double actualHeight);
    }
}
