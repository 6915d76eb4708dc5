using System.Collections.Generic;

namespace ZenreVex.Model.Interfaces
{
    /// <summary>An item whose stats need filters built on import (ids not yet in importedItemsIds).</summary>
    public interface IHasFiltersToImport
    {
        IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemsIds);
    }
}
