using System.Collections.Generic;

namespace ZenreVex.Model.Helpers
{
    /// <summary>
    /// Orders cells by row, then by column.
    /// </summary>
    public class StatsTableCellComparer : IComparer<StatsTableCell>
    {
        public int Compare(StatsTableCell x, StatsTableCell y)
        {
            int result = x.Row.CompareTo(y.Row);
            return result != 0 ? result : x.Column.CompareTo(y.Column);
        }
    }
}
