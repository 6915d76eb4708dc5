using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public static class StatsTableBorderHelper
    {
        /// <summary>
        /// The border of a cell when a border is drawn around the whole selection: an edge gets
        /// the border's width where no selected cell lies beyond it, else 0.
        /// </summary>
        public static Thickness GetBorderThickness(StatsTableCellViewModel cell, IEnumerable<StatsTableCellViewModel> selection, BorderOptions borderOptions)
        {
            List<StatsTableCellViewModel> others = selection.Where(x => x != cell).ToList();
            double edge = borderOptions?.EdgeValue ?? 0;
            bool left = !others.Any(x => x.Column + x.ColumnSpan == cell.Column && Overlap(x.Row, x.RowSpan, cell.Row, cell.RowSpan));
            bool right = !others.Any(x => x.Column == cell.Column + cell.ColumnSpan && Overlap(x.Row, x.RowSpan, cell.Row, cell.RowSpan));
            bool top = !others.Any(x => x.Row + x.RowSpan == cell.Row && Overlap(x.Column, x.ColumnSpan, cell.Column, cell.ColumnSpan));
            bool bottom = !others.Any(x => x.Row == cell.Row + cell.RowSpan && Overlap(x.Column, x.ColumnSpan, cell.Column, cell.ColumnSpan));
            return new Thickness(left ? edge : 0, top ? edge : 0, right ? edge : 0, bottom ? edge : 0);
        }

        private static bool Overlap(int start1, int span1, int start2, int span2)
        {
            return start1 < start2 + span2 && start2 < start1 + span1;
        }
    }
}
