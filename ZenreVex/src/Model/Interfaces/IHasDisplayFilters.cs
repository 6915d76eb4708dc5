using System.Collections.Generic;

namespace ZenreVex.Model.Interfaces
{
    /// <summary>An item whose display depends on filters (their ids).</summary>
    public interface IHasDisplayFilters
    {
        IEnumerable<int> GetDisplayFiltersIds();
    }
}
