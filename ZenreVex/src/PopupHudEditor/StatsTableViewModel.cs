using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver,
                                       IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
    {
        #region Public Methods and Operators

        /// <summary>
        /// The update display options marker on selection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateDisplayOptionsMarkerOnSelection()
        {
            // Does nothing for an empty selection or for 100 or more cells. In those cases any
            // existing markers are left as they are.
            if (SelectedCells.Count < 1 || SelectedCells.Count >= 100)
            {
                return;
            }

            // Markers are hidden before the checks, so every early return below leaves the
            // selection with no marker.
            HideDisplayOptionsMarkers(SelectedCells);
            var firstOptions = SelectedCells[0].DisplayOptions.GetModel();
            // Default display options never get a marker.
            if (firstOptions.IsDefault())
            {
                return;
            }

            // The marker shows only when every selected cell has options equal to the first
            // cell's.
            if (SelectedCells.Any(x => !x.DisplayOptions.GetModel().Equals(firstOptions)))
            {
                return;
            }

            // A single marker is drawn on the top-right cell of the selection.
            GetTopRightCell(SelectedCells).IsDisplayOptionsMarkerShown = true;
        }

        /// <summary>
        /// The update selection borders.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateSelectionBorders()
        {
            // Grid indexed [column][row] over the whole table. Every selected cell must have
            // Column < ColumnsCount and Row < RowsCount.
            var presetCellSelection = new bool[ColumnsCount][];
            for (int column = 0; column < ColumnsCount; column++)
            {
                presetCellSelection[column] = new bool[RowsCount];
            }

            foreach (var cell in SelectedCells.Where(ShouldMarkSelection))
            {
                presetCellSelection[cell.Column][cell.Row] = true;
            }

            foreach (var cell in SelectedCells.Where(ShouldUpdateSelectionBorder))
            {
                var row = cell.Row;
                var column = cell.Column;
                // An edge is 0 thick when the neighbour on that side is also marked, so only the
                // outer outline of a selected block is drawn. Edges on the table boundary are
                // always 1. For example, in a selected 2x1 pair, the left cell gets (1,1,0,1) and
                // the right cell gets (0,1,1,1).
                var left = column != 0 && presetCellSelection[column - 1][row] ? 0 : 1D;
                var top = row != 0 && presetCellSelection[column][row - 1] ? 0 : 1D;
                var right = column != ColumnsCount - 1 && presetCellSelection[column + 1][row] ? 0 : 1D;
                var bottom = row != RowsCount - 1 && presetCellSelection[column][row + 1] ? 0 : 1D;
                cell.SelectionBorderThickness = new Thickness(left, top, right, bottom);
            }
        }

        /// <summary>
        /// The get column actual width.
        /// </summary>
        /// <param name="column">
        /// The column.
        /// </param>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetColumnActualWidth(int column)
        {
            var minimum = int.MaxValue;
            var result = 0D;

            foreach (var cell in Cells.Where(c => c.Column == column))
            {
                // A cell spanning one column gives the exact width, so it ends the search at once.
                // Otherwise the width of the narrowest spanning cell that starts here is used,
                // which includes the columns it spans. The result is 0 when no cell starts in this
                // column.
                if (cell.ColumnSpan == 1)
                {
                    return cell.ActualWidth;
                }

                if (cell.ColumnSpan < minimum)
                {
                    minimum = cell.ColumnSpan;
                    result = cell.ActualWidth;
                }
            }

            return result;
        }

        /// <summary>
        /// The get columns actual width.
        /// </summary>
        /// <param name="startColumn">
        /// The start column.
        /// </param>
        /// <param name="columnSpan">
        /// The column span.
        /// </param>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetColumnsActualWidth(int startColumn, int columnSpan)
        {
            var result = 0D;
            for (var column = startColumn; column < startColumn + columnSpan; column++)
            {
                result += GetColumnActualWidth(column);
            }

            return result;
        }

        /// <summary>
        /// The get row actual height.
        /// </summary>
        /// <param name="row">
        /// The row.
        /// </param>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetRowActualHeight(int row)
        {
            var minimum = int.MaxValue;
            var result = 0D;

            foreach (var cell in Cells.Where(c => c.Row == row))
            {
                // Same rule as the column width: a one-row cell gives the exact height, otherwise
                // the shortest spanning cell that starts here is used.
                if (cell.RowSpan == 1)
                {
                    return cell.ActualHeight;
                }

                if (cell.RowSpan < minimum)
                {
                    minimum = cell.RowSpan;
                    result = cell.ActualHeight;
                }
            }

            return result;
        }

        /// <summary>
        /// The get rows actual height.
        /// </summary>
        /// <param name="startRow">
        /// The start row.
        /// </param>
        /// <param name="rowSpan">
        /// The row span.
        /// </param>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetRowsActualHeight(int startRow, int rowSpan)
        {
            var result = 0D;
            for (var row = startRow; row < startRow + rowSpan; row++)
            {
                result += GetRowActualHeight(row);
            }

            return result;
        }

        /// <summary>
        /// The get cell bounds.
        /// </summary>
        /// <param name="cell">
        /// The cell.
        /// </param>
        /// <returns>
        /// The <see cref="Rect"/>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rect GetCellBounds(StatsTableCellViewModel cell)
        {
            var x = 0D;
            var y = 0D;
            int columnIndex;
            int rowIndex;
            for (columnIndex = 0; columnIndex < cell.Column; columnIndex++)
            {
                x += GetColumnActualWidth(columnIndex);
            }

            for (rowIndex = 0; rowIndex < cell.Row; rowIndex++)
            {
                y += GetRowActualHeight(rowIndex);
            }

            // The x and y offsets are the summed sizes of all earlier columns and rows. The size
            // is the cell's own, so a spanning cell reports its full merged size.
            return new Rect(x, y, cell.ActualWidth, cell.ActualHeight);
        }

        /// <summary>
        /// The set default actual size.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDefaultActualSize()
        {
            ActualHeight = 0;
            ActualWidth = 0;
            Cells.ForEach(SetDefaultCellActualSize);
        }

        /// <summary>
        /// The get column bounds.
        /// </summary>
        /// <param name="column">
        /// The column.
        /// </param>
        /// <returns>
        /// The <see cref="Rect"/>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rect GetColumnBounds(int column)
        {
            var x = 0D;
            int columnIndex;
            for (columnIndex = 0; columnIndex < column; columnIndex++)
            {
                x += GetColumnActualWidth(columnIndex);
            }

            return new Rect(x, 0, GetColumnActualWidth(column), ActualHeight);
        }

        /// <summary>
        /// The get row bounds.
        /// </summary>
        /// <param name="row">
        /// The row.
        /// </param>
        /// <returns>
        /// The <see cref="Rect"/>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rect GetRowBounds(int row)
        {
            var y = 0D;
            int rowIndex;
            for (rowIndex = 0; rowIndex < row; rowIndex++)
            {
                y += GetRowActualHeight(rowIndex);
            }

            return new Rect(0, y, ActualWidth, GetRowActualHeight(row));
        }

        /// <summary>
        /// The is column intersects with.
        /// </summary>
        /// <param name="col">
        /// The col.
        /// </param>
        /// <param name="area">
        /// The area.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsColumnIntersectsWith(int col, Rect area)
        {
            return area.IntersectsWith(GetColumnBounds(col));
        }

        /// <summary>
        /// The is row intersects with.
        /// </summary>
        /// <param name="row">
        /// The row.
        /// </param>
        /// <param name="area">
        /// The area.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsRowIntersectsWith(int row, Rect area)
        {
            return area.IntersectsWith(GetRowBounds(row));
        }

        /// <summary>
        /// The get cells intersecting with.
        /// </summary>
        /// <param name="area">
        /// The area.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<StatsTableCellViewModel> GetCellsIntersectingWith(Rect area)
        {
            var colBeginning = 0;
            // colBeginning is the first column that intersects the area.
            while (colBeginning < ColumnsCount && !IsColumnIntersectsWith(colBeginning, area))
            {
                colBeginning++;
            }

            if (colBeginning >= ColumnsCount)
            {
                yield break;
            }

            int i;
            for (i = colBeginning; i < ColumnsCount && IsColumnIntersectsWith(i, area); i++)
            {
            }

            var colEnd = i - 1;
            var rowBeginning = 0;
            while (rowBeginning < RowsCount && !IsRowIntersectsWith(rowBeginning, area))
            {
                rowBeginning++;
            }

            if (rowBeginning == RowsCount)
            {
                yield break;
            }

            int j;
            for (j = rowBeginning; j < RowsCount && IsRowIntersectsWith(j, area); j++)
            {
            }

            var rowEnd = j - 1;

            for (int row = rowBeginning; row <= rowEnd; row++)
            {
                for (int col = colBeginning; col <= colEnd; col++)
                {
                    yield return Cells.First(c => c.Column == col && c.Row == row);
                }
            }

            yield break;
        }

        /// <summary>
        /// The set border to selected cells.
        /// </summary>
        /// <param name="borderOptions">
        /// The border options.
        /// </param>
        /// <param name="template">
        /// The template.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetBorderToSelectedCells(BorderOptions borderOptions, Template<BorderOptions> template)
        {
            // The whole batch is one undo step rather than one step per cell.
            using (new UndoTransaction(UndoRedoManager, "SetBorderToSelectedCells"))
            {
                // Thickness depends on each cell's place within the whole selection. When
                // borderOptions is null, the template value is used for the thickness, while both
                // are still passed on to the cell.
                SelectedCells.ForEach(x => x.SetBorder(StatsTableBorderHelper.GetBorderThickness(x, SelectedCells, borderOptions ?? template.Value), borderOptions, template));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The on cell selection changed.
        /// </summary>
        /// <param name="cell">
        /// The cell.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCellSelectionChanged(StatsTableCellViewModel cell)
        {
            if (cell.IsSelected)
            {
                // Add and remove are idempotent, so repeated notifications for the same cell do
                // not duplicate or fail.
                SelectedCells.AddIfNotContains(cell);
                // Selecting a cell selects its item, as a click on the item's frame does, so this
                // table becomes the page's focused one.
                this.FindParent<StatPageItemViewModel>()?.Select();
            }
            else
            {
                SelectedCells.RemoveIfExists(cell);
            }

            // With no focused cell, a fresh dialog that is not tied to any cell takes over
            // alignment for the selection.
            if (FocusedCell == null)
            {
                SelectAlignmentDialog();
            }
        }

        /// <summary>
        /// The on cell focused.
        /// </summary>
        /// <param name="cell">
        /// The cell.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCellFocused(StatsTableCellViewModel cell)
        {
            // Clears the previous focus so that only one cell is focused at a time.
            if (FocusedCell != null && FocusedCell.IsFocused)
            {
                FocusedCell.IsFocused = false;
            }

            FocusedCell = cell;
            // A focused cell is always part of the selection.
            SelectedCells.AddIfNotContains(cell);
            AlignmentDialog = cell.AlignmentDialog;
        }

        /// <summary>
        /// The on cell unfocused.
        /// </summary>
        /// <param name="cell">
        /// The cell.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCellUnfocused(StatsTableCellViewModel cell)
        {
            if (cell == FocusedCell)
            {
                // Only the current focused cell clears FocusedCell. An unfocus event from another
                // cell is ignored.
                FocusedCell = null;
            }
        }

        /// <summary>
        /// The selected cells collection changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSelectedCellsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Runs on every change to SelectedCells, so the marker follows each selection change.
            IsSelectionEmpty = SelectedCells.Count == 0;
            UpdateDisplayOptionsMarkerOnSelection();
        }

        /// <summary>
        /// The hide display options markers.
        /// </summary>
        /// <param name="cells">
        /// The cells.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HideDisplayOptionsMarkers(IEnumerable<StatsTableCellViewModel> cells)
        {
            cells.ForEach(cell => cell.IsDisplayOptionsMarkerShown = false);
        }

        /// <summary>
        /// The is cells make rectangle.
        /// </summary>
        /// <param name="cells">
        /// The cells.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsCellsMakeRectangle(IList<StatsTableCellViewModel> cells)
        {
            // Zero or one cell never counts as a rectangle.
            if (cells.Count <= 1)
            {
                return false;
            }

            var minColumn = int.MaxValue;
            var minRow = int.MaxValue;
            var maxColumn = 0;
            var maxRow = 0;
            foreach (var cell in cells)
            {
                if (cell.Column < minColumn)
                {
                    minColumn = cell.Column;
                }

                if (cell.Row < minRow)
                {
                    minRow = cell.Row;
                }

                // The maximum uses the last column covered by a cell's span, not its start column.
                if (cell.Column + cell.ColumnSpan - 1 > maxColumn)
                {
                    maxColumn = cell.Column + cell.ColumnSpan - 1;
                }

                if (cell.Row + cell.RowSpan - 1 > maxRow)
                {
                    maxRow = cell.Row + cell.RowSpan - 1;
                }
            }

            if (maxColumn - minColumn < 0 || maxRow - minRow < 0)
            {
                return false;
            }

            // Every grid position in the bounding box must lie in a cell, a merged cell covering
            // all the positions of its span.
            for (var col = minColumn; col <= maxColumn; col++)
            {
                for (var row = minRow; row <= maxRow; row++)
                {
                    if (!cells.Any(c => c.Column <= col && col < c.Column + c.ColumnSpan && c.Row <= row && row < c.Row + c.RowSpan))
                    {
                        return false;
                    }
                }
            }

            // The cells must also fill the box once, their areas adding up to the box's.
            return cells.Sum(x => x.ColumnSpan * x.RowSpan) == (maxColumn - minColumn + 1) * (maxRow - minRow + 1);
        }

        /// <summary>
        /// The select alignment dialog.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectAlignmentDialog()
        {
            AlignmentDialog = new AlignmentDialogViewModel();
            AlignmentDialog.AlignmentChanged += OnAlignmentChanged;
        }

        /// <summary>
        /// The fix cell content aligment.
        /// </summary>
        /// <param name="cell">
        /// The cell.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FixCellContentAlignment(StatsTableCellViewModel cell)
        {
        }

        /// <summary>
        /// The highlight of the cells under a dragged diagram.
        /// </summary>
        /// <param name="dragInfo">
        /// The drag info.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OnDragOver(PostflopDiagramDragInfo dragInfo)
        {
            var area = GetCellsToInsertPostlopDiagram(dragInfo);

            // Highlights the current area, then clears only the cells that are no longer in it. A
            // cell that stays under the diagram keeps its highlight between moves instead of being
            // switched off and on.
            var cellsToHighlight = GetCells(area).ToList();
            cellsToHighlight.ForEach(x => x.IsDragHighlighted = true);
            hhb.Where(x => !cellsToHighlight.Contains(x)).ForEach(x => x.IsDragHighlighted = false);
            hhb = cellsToHighlight;

            return true;
        }

        /// <summary>
        /// The insert of a dropped diagram into merged cells.
        /// </summary>
        /// <param name="dragInfo">
        /// The drag info.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Receive(PostflopDiagramDragInfo dragInfo)
        {
            using (new UndoTransaction(UndoRedoManager, "ReceivePostlopDiagram"))
            {
                var area = GetCellsToInsertPostlopDiagram(dragInfo);

                // When the diagram is wider than the table, the area starts at column 0, so
                // growing to area.Width columns is enough to cover it. Each new column is added
                // relative to the current last index.
                while (ColumnsCount < area.Width)
                {
                    AddColumn(ColumnsCount - 1);
                }

                // Rows grow by the same rule as columns, so GetCells(area) can find a cell for
                // every position.
                while (RowsCount < area.Height)
                {
                    AddRow(RowsCount - 1);
                }

                // The merge must come after the table has grown, or some positions in the area
                // would have no cell. A merged cell that sticks out of the area widens it to its
                // edges, until no cell found sticks out. All steps share one undo transaction, so a
                // single undo reverts the growth, the merge and the content.
                var cells = GetCells(area).ToList();
                for (var count = 0; count < cells.Count; )
                {
                    count = cells.Count;
                    int column = cells.Min(x => x.Column), row = cells.Min(x => x.Row);
                    cells = GetCells(new IntRect(column, row, cells.Max(x => x.Column + x.ColumnSpan) - column, cells.Max(x => x.Row + x.RowSpan) - row)).ToList();
                }

                var cell = MergeCells(cells);
                cell.SetContent(new PostflopDiagramCellContentViewModel(dragInfo.Diagram, cell, UndoRedoManager, true));
                // Clears the drag highlight that OnDragOver left on the previous cells once the
                // drop is complete.
                hhb.ForEach(x => x.IsDragHighlighted = false);
                // Stretch alignment and zero padding let the diagram fill the whole merged cell.
                cell.SetAlignment(HorizontalAlignment.Stretch, VerticalAlignment.Stretch);
                cell.SetPadding(new Thickness());
            }
        }

        /// <summary>
        /// The get cells to insert postflop diagram.
        /// </summary>
        /// <param name="dragInfo">
        /// The drag info.
        /// </param>
        /// <returns>
        /// The <see cref="IntRect"/>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IntRect GetCellsToInsertPostlopDiagram(PostflopDiagramDragInfo dragInfo)
        {
            // Shifts the drop position back so the diagram fits inside the table. For example,
            // with 5 columns, DropColumn 4 and a 3-column diagram, 5 - (4 + 3) = -2, so the area
            // starts at column 2. If the diagram is wider than the table, Math.Max pins the start
            // at 0.
            var beginningX = Math.Max(0, dragInfo.DropColumn + Math.Min(0, ColumnsCount - (dragInfo.DropColumn + dragInfo.Columns)));
            // Same clamping as for columns, applied to rows.
            var beginningY = Math.Max(0, dragInfo.DropRow + Math.Min(0, RowsCount - (dragInfo.DropRow + dragInfo.Rows)));
            // Width and height are always the diagram's own size, even when that is larger than
            // the table. Receive grows the table to fit.
            return new IntRect(beginningX, beginningY, dragInfo.Columns, dragInfo.Rows);
        }

        /// <summary>
        /// The get estimated table size.
        /// </summary>
        /// <param name="columns">
        /// The columns.
        /// </param>
        /// <param name="rows">
        /// The rows.
        /// </param>
        /// <returns>
        /// The <see cref="Size"/>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Size GetEstimatedTableSize(int columns, int rows)
        {
            // The estimate assumes 25 units of width and 19 of height per cell, plus the default
            // padding. For example, with zero padding, 4 columns by 3 rows gives 100 by 57.
            return new Size(columns * (25D + StatsTableCell.Default.Padding.Left + StatsTableCell.Default.Padding.Right), rows * (19D + StatsTableCell.Default.Padding.Top + StatsTableCell.Default.Padding.Bottom));
        }

        #endregion
    }
}
