/*
 * Resizes and moves a stats-table page item by turning size changes into padding changes on its
 * table's cells. CanShift lets a change through only if every cell, except postflop diagram cells,
 * keeps a positive padding after the per-cell delta. Shift first records the inverse shift for
 * undo, then moves the bounds, applies the same padding delta, grows any set width or height, and
 * rounds the position. GetPadding builds that delta and splits it across the columns and rows.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTablePageItemViewModel : StatPageItemViewModel
    {
        private readonly StatsTableViewModel statsTableViewModel;
        private readonly UndoRedoManager undoRedoManager;
        private UndoTransaction undoRedoTransaction;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool CanShift(DeltaSize delta)
        {
            // A change with no width or height part (within 1e-05) passes at once, since only
            // padding could turn non-positive.
            if (DoubleExtensions.IsAlmostZero(delta.Width, 1e-05))
                if (DoubleExtensions.IsAlmostZero(delta.Height, 1e-05))
                    return true;

            var deltaPadding = GetPadding(delta, statsTableViewModel.ColumnsCount, statsTableViewModel.RowsCount);
            return statsTableViewModel.Cells.Where(x => !(x.Content is PostflopDiagramCellContentViewModel)).All(x => (x.Padding.Shift(deltaPadding)).IsPositive());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Shift(DeltaSize delta)
        {
            // The pushed action replays Shift with the delta multiplied by -1, so undo reverses
            // this call.
            undoRedoManager.Push<StatsTablePageItemViewModel>(x => x.Shift(delta.GetMultiplied(-1)), this, "");

            Bounds.X += delta.X;
            Bounds.Y += delta.Y;
            if (!DoubleExtensions.IsAlmostZero(delta.Width, 1e-05) || !DoubleExtensions.IsAlmostZero(delta.Height, 1e-05))
            {
                var deltaPadding = GetPadding(delta, statsTableViewModel.ColumnsCount, statsTableViewModel.RowsCount);
                statsTableViewModel.Cells.Where(x => !(x.Content is PostflopDiagramCellContentViewModel)).ForEach(x => x.Padding = x.Padding.Shift(deltaPadding));
                // A NaN width or height is left as NaN rather than being added to.
                if (!double.IsNaN(Bounds.Width))
                    Bounds.Width += delta.Width;
                if (!double.IsNaN(Bounds.Height))
                    Bounds.Height += delta.Height;
            }
            Bounds.X = Bounds.X.Rounded(0);
            Bounds.Y = Bounds.Y.Rounded(0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private System.Windows.Thickness GetPadding(DeltaSize delta, int columnsCount, int rowCount)
        {
            var deltPadding = new System.Windows.Thickness();
            // A width change with X unchanged goes to the third slot, and with X moving to the
            // first; height uses Y the same way.
            if (!DoubleExtensions.IsAlmostZero(delta.Width, 1e-05))
                if (DoubleExtensions.IsAlmostZero(delta.X, 1e-05))
                    deltPadding = deltPadding.Shift(0, 0, delta.Width, 0);
                else
                    deltPadding = deltPadding.Shift(delta.Width, 0, 0, 0);
            if (!DoubleExtensions.IsAlmostZero(delta.Height, 1e-05))
                if (DoubleExtensions.IsAlmostZero(delta.Y, 1e-05))
                    deltPadding = deltPadding.Shift(0, 0, 0, delta.Height);
                else
                    deltPadding = deltPadding.Shift(0, delta.Height, 0, 0);
            // The delta is divided by the column and row counts to give each cell its share, e.g.
            // width +30 over 3 columns gives 10.
            return deltPadding.Divide(columnsCount, rowCount, columnsCount, rowCount);
        }
    }
}
