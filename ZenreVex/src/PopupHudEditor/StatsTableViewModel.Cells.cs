using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The cells of a stats table in the editor: selection and focus, the table's shape (columns,
    /// rows, merged cells), copy/cut/paste/clear and the keys, all undoable.
    /// </summary>
    public partial class StatsTableViewModel
    {
        public UndoRedoManager UndoRedoManager;

        // The cells highlighted under a dragged postflop diagram.
        private List<StatsTableCellViewModel> hhb = new List<StatsTableCellViewModel>();
        private ObservableCollection<StatsTableCellViewModel> cells;
        private StatsTableCellViewModel focusedCell;
        private AlignmentDialogViewModel alignmentDialog;
        private int columnsCount;
        private int rowsCount;
        private double actualWidth;
        private double actualHeight;
        /// <summary>
        /// Starts true: a new table has no selection.
        /// </summary>
        private bool isSelectionEmpty = true;

        public StatsTableViewModel(StatsTable model, UndoRedoManager undoRedoManager, object parent) : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            SelectedCells = new ObservableCollection<StatsTableCellViewModel>();
            SelectedCells.CollectionChanged += OnSelectedCellsCollectionChanged;
            CopyCommand = new RelayCommand(Copy, () => !IsSelectionEmpty);
            CutCommand = new RelayCommand(Cut, () => !IsSelectionEmpty);
            // Paste needs an anchor cell and copied cells in the buffer.
            PasteCommand = new RelayCommand(Paste, () => GetPasteAnchor() != null && ZenreVex.Common.Buffer.GetData<List<StatsTableCell>>() != null);
            ClearCommand = new RelayCommand(Clear, () => !IsSelectionEmpty);
            // Merge is offered only when the selection forms a rectangle.
            MergeCellsCommand = new RelayCommand(() => MergeCells(SelectedCells.ToList()), () => IsCellsMakeRectangle(SelectedCells));
            // The cells are loaded before the alignment picker is chosen.
            SetModel(model);
            SelectAlignmentDialog();
        }

        public ObservableCollection<StatsTableCellViewModel> Cells
        {
            get { return cells; }
            set
            {
                cells = value;
                RaisePropertyChanged(nameof(Cells));
            }
        }

        public ObservableCollection<StatsTableCellViewModel> SelectedCells { get; }

        public StatsTableCellViewModel FocusedCell
        {
            get { return focusedCell; }
            set
            {
                focusedCell = value;
                RaisePropertyChanged(nameof(FocusedCell));
            }
        }

        /// <summary>
        /// The alignment picker: the focused cell's, or one for the whole selection.
        /// </summary>
        public AlignmentDialogViewModel AlignmentDialog
        {
            get { return alignmentDialog; }
            set
            {
                alignmentDialog = value;
                RaisePropertyChanged(nameof(AlignmentDialog));
            }
        }

        public int ColumnsCount
        {
            get { return columnsCount; }
            set
            {
                columnsCount = value;
                RaisePropertyChanged(nameof(ColumnsCount));
            }
        }

        public int RowsCount
        {
            get { return rowsCount; }
            set
            {
                rowsCount = value;
                RaisePropertyChanged(nameof(RowsCount));
            }
        }

        public double ActualWidth
        {
            get { return actualWidth; }
            set
            {
                actualWidth = value;
                RaisePropertyChanged(nameof(ActualWidth));
            }
        }

        public double ActualHeight
        {
            get { return actualHeight; }
            set
            {
                actualHeight = value;
                RaisePropertyChanged(nameof(ActualHeight));
            }
        }

        public bool IsSelectionEmpty
        {
            get { return isSelectionEmpty; }
            set
            {
                isSelectionEmpty = value;
                RaisePropertyChanged(nameof(IsSelectionEmpty));
            }
        }

        public ICommand CopyCommand { get; }

        public ICommand CutCommand { get; }

        public ICommand PasteCommand { get; }

        public ICommand ClearCommand { get; }

        public ICommand MergeCellsCommand { get; }

        public override void SetModel(StatsTable model)
        {
            Model = model;
            ColumnsCount = model.ColumnCount;
            RowsCount = model.RowCount;
            // New cell view models with fresh event subscriptions; not undoable.
            Cells = new ObservableCollection<StatsTableCellViewModel>(model.Cells.Select(CreateCell));
        }

        public override StatsTable GetModel(StatsTable model)
        {
            model.ColumnCount = ColumnsCount;
            model.RowCount = RowsCount;
            model.Cells = Cells.Select(x => x.GetModel()).ToList();
            return model;
        }

        /// <summary>
        /// Selects exactly the given cells (the rest are unselected).
        /// </summary>
        public void SelectCells(IEnumerable<StatsTableCellViewModel> cellsToSelect)
        {
            List<StatsTableCellViewModel> list = cellsToSelect.ToList();
            // Only the selected cells outside the list are unselected.
            Cells.Where(x => x.IsSelected && !list.Contains(x)).ToList().ForEach(x => x.IsSelected = false);
            list.ForEach(x => x.IsSelected = true);
            UpdateSelectionBorders();
        }

        public void UnselectAllCells()
        {
            if (FocusedCell != null)
            {
                FocusedCell.IsFocused = false;
            }

            SelectCells(Enumerable.Empty<StatsTableCellViewModel>());
            // Every cell's border is zeroed, not just the marked ones.
            Cells.ForEach(x => x.SelectionBorderThickness = new Thickness());
        }

        public void UnhighlightAllCells()
        {
            Cells.ForEach(x => x.IsHighLighted = false);
        }

        /// <summary>
        /// The cells that cover any position of the area.
        /// </summary>
        public IEnumerable<StatsTableCellViewModel> GetCells(IntRect area)
        {
            // ToList gives callers a fixed snapshot.
            return Cells.Where(x => x.Intersects(area.X, area.Y, area.Width, area.Height)).ToList();
        }

        public StatsTableCellViewModel GetCell(int column, int row)
        {
            // Finds a merged cell from any position it covers; null outside every cell.
            return Cells.FirstOrDefault(x => x.Intersects(column, row));
        }

        /// <summary>
        /// The cell whose right edge is farthest right, the upper one of those.
        /// </summary>
        public StatsTableCellViewModel GetTopRightCell(IEnumerable<StatsTableCellViewModel> cellsToSearch)
        {
            // E.g. a cell at column 0 row 1 spanning 3 and a cell at column 2 row 0 spanning 1
            // both end at 3, so row 0 wins.
            return cellsToSearch.OrderByDescending(x => x.Column + x.ColumnSpan).ThenBy(x => x.Row).FirstOrDefault();
        }

        /// <summary>
        /// Inserts a column after the given one; cells spanning over the place grow instead.
        /// </summary>
        public void AddColumn(int afterColumn)
        {
            using (new UndoTransaction(UndoRedoManager, "AddColumn"))
            {
                // E.g. afterColumn 1 inserts column 2, and cells from column 2 on move right by
                // one.
                int newColumn = afterColumn + 1;
                Cells.Where(x => x.Column >= newColumn).ToList().ForEach(x => MoveCell(x, 1, 0));
                // E.g. a cell at column 1 spanning 2 covers column 2, so it grows to span 3 and no
                // cell is added beside it.
                var spanning = Cells.Where(x => x.Column < newColumn && x.Column + x.ColumnSpan > newColumn).ToList();
                spanning.ForEach(x => x.IncrementColumnSpan(1));
                // The counts change inside the transaction, so undo restores them.
                SetCounts(ColumnsCount + 1, RowsCount);
                for (int row = 0; row < RowsCount; row++)
                {
                    // Rows covered by a grown cell get no new cell.
                    if (!spanning.Any(x => x.Intersects(newColumn, row)))
                    {
                        AddCell(newColumn, row);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts a row after the given one; cells spanning over the place grow instead.
        /// </summary>
        public void AddRow(int afterRow)
        {
            using (new UndoTransaction(UndoRedoManager, "AddRow"))
            {
                // E.g. afterRow 0 inserts row 1, and cells from row 1 on move down by one.
                int newRow = afterRow + 1;
                Cells.Where(x => x.Row >= newRow).ToList().ForEach(x => MoveCell(x, 0, 1));
                var spanning = Cells.Where(x => x.Row < newRow && x.Row + x.RowSpan > newRow).ToList();
                spanning.ForEach(x => x.IncrementRowSpan(1));
                SetCounts(ColumnsCount, RowsCount + 1);
                for (int column = 0; column < ColumnsCount; column++)
                {
                    // Columns covered by a grown cell get no new cell.
                    if (!spanning.Any(x => x.Intersects(column, newRow)))
                    {
                        AddCell(column, newRow);
                    }
                }
            }
        }

        /// <summary>
        /// Joins the cells into the top-left one, which spans their whole block; the others go.
        /// </summary>
        public StatsTableCellViewModel MergeCells(List<StatsTableCellViewModel> cellsToMerge)
        {
            int minColumn = cellsToMerge.Min(x => x.Column);
            int minRow = cellsToMerge.Min(x => x.Row);
            // The ends are inclusive: a cell at column 2 spanning 2 ends at 3.
            int maxColumn = cellsToMerge.Max(x => x.Column + x.ColumnSpan - 1);
            int maxRow = cellsToMerge.Max(x => x.Row + x.RowSpan - 1);
            // A cell must start at the block's top-left corner, else First throws.
            StatsTableCellViewModel topLeft = cellsToMerge.First(x => x.Column == minColumn && x.Row == minRow);
            using (new UndoTransaction(UndoRedoManager, "MergeCells"))
            {
                // The removals and the span changes form one undo step.
                cellsToMerge.Where(x => x != topLeft).ToList().ForEach(RemoveCell);
                topLeft.SetColumnSpan(maxColumn - minColumn + 1);
                topLeft.SetRownSpan(maxRow - minRow + 1);
            }

            return topLeft;
        }

        public void SetDefaultCellActualSize(StatsTableCellViewModel cell)
        {
            cell.ActualWidth = cell.MinWidth;
            cell.ActualHeight = cell.MinHeight;
            // The table size is summed again over all columns and rows.
            ActualWidth = GetColumnsActualWidth(0, ColumnsCount);
            ActualHeight = GetRowsActualHeight(0, RowsCount);
        }

        /// <summary>
        /// Arrows move the focus to the next cell, Enter edits the focused text cell, Escape
        /// clears the selection.
        /// </summary>
        public bool OnKeyPressed(KeyEventArgs e)
        {
            Key key = e.Key;
            StatsTableCellViewModel cell = FocusedCell;
            switch (key)
            {
                case Key.Left:
                case Key.Right:
                case Key.Up:
                case Key.Down:
                    if (cell == null)
                    {
                        return false;
                    }

                    // Right and Down step past the span, so a merged cell is left in one press.
                    // E.g. a cell at column 2 spanning 3 moves right to column 5.
                    int column = key == Key.Left ? cell.Column - 1 : key == Key.Right ? cell.Column + cell.ColumnSpan : cell.Column;
                    int row = key == Key.Up ? cell.Row - 1 : key == Key.Down ? cell.Row + cell.RowSpan : cell.Row;
                    // Null past the edge: the focus stays, but the key still counts as handled.
                    StatsTableCellViewModel next = GetCell(column, row);
                    if (next != null)
                    {
                        SelectCells(new[] { next });
                        next.IsFocused = true;
                    }

                    return true;
                case Key.Enter:
                case Key.F2:
                    // Only text cells enter edit mode; for other cells the key is left unhandled.
                    if (cell?.Content is TextCellContentViewModel text)
                    {
                        text.IsInEditMode = true;
                        return true;
                    }

                    return false;
                case Key.Escape:
                    UnselectAllCells();
                    return true;
            }

            return false;
        }

        public IEnumerable<int> GetFilterIds()
        {
            // 0 means no filter and is left out.
            return GetAllFilterContainers().Select(x => x.FilterId).Where(x => x != 0);
        }

        /// <summary>
        /// The filter cells and the postflop diagrams.
        /// </summary>
        public IEnumerable<IFilterContainer> GetAllFilterContainers()
        {
            return Cells.Select(x => x.Content).OfType<IFilterContainer>();
        }

        /// <summary>
        /// A copy of the table whose filters are cloned by the mass-clone helper.
        /// </summary>
        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
        {
            // The saved form is cloned before any filter ids are swapped.
            StatsTable clone = GetModel(new StatsTable()).CloneByProto();
            foreach (StatsTableCell cell in clone.Cells)
            {
                // Filter stat cells are checked first, as they keep the filter in EntityId.
                if (cell.Content is StatCellContent<Filter> stat && stat.EntityId.GetFilter() is Filter filter)
                {
                    stat.EntityId = massCloneHelper.CloneFilter(filter, dialogResult).Id;
                }
                else if (cell.Content is IFilterContainer container && container.FilterId.GetFilter() is Filter containerFilter)
                {
                    container.FilterId = massCloneHelper.CloneFilter(containerFilter, dialogResult).Id;
                }
            }

            // The clone shares this table's undo manager.
            return new StatsTableViewModel(clone, UndoRedoManager, parent);
        }

        private StatsTableCellViewModel CreateCell(StatsTableCell model)
        {
            var cell = new StatsTableCellViewModel(model, UndoRedoManager, this);
            // Selecting and unselecting go to the same handler.
            cell.Selected += OnCellSelectionChanged;
            cell.Unselected += OnCellSelectionChanged;
            cell.GotFocus += OnCellFocused;
            cell.LostFocus += OnCellUnfocused;
            return cell;
        }

        private void AddCell(int column, int row)
        {
            StatsTableCell model = StatsTableCell.Default;
            model.Column = column;
            model.Row = row;
            InsertCell(CreateCell(model));
        }

        private void InsertCell(StatsTableCellViewModel cell)
        {
            // Undo removes the cell. That removal records a re-insert in turn, which gives redo.
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableViewModel>(x => x.RemoveCell(cell)), this, "InsertCell");
            Cells.Add(cell);
        }

        private void RemoveCell(StatsTableCellViewModel cell)
        {
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableViewModel>(x => x.InsertCell(cell)), this, "RemoveCell");
            // Unfocused and unselected first, so the focus and selection handlers drop it.
            cell.IsFocused = false;
            cell.IsSelected = false;
            Cells.Remove(cell);
        }

        private void MoveCell(StatsTableCellViewModel cell, int columns, int rows)
        {
            // Undo moves the cell back by the negated offset.
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableViewModel>(x => x.MoveCell(cell, -columns, -rows)), this, "MoveCell");
            cell.Column += columns;
            cell.Row += rows;
        }

        private void SetCounts(int columns, int rows)
        {
            // The old counts are captured now; the undo lambda would otherwise read the new ones.
            int columnsBuf = ColumnsCount;
            int rowsBuf = RowsCount;
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableViewModel>(x => x.SetCounts(columnsBuf, rowsBuf)), this, "SetCounts");
            ColumnsCount = columns;
            RowsCount = rows;
        }

        /// <summary>
        /// The cell a paste starts at: the focused one, else the top-left selected one.
        /// </summary>
        private StatsTableCellViewModel GetPasteAnchor()
        {
            // The top-left cell is chosen by row first, then by column.
            return FocusedCell ?? SelectedCells.OrderBy(x => x.Row).ThenBy(x => x.Column).FirstOrDefault();
        }

        private void Copy()
        {
            // The buffer receives model copies, not the view models.
            ZenreVex.Common.Buffer.SetData(SelectedCells.Select(x => x.GetModel(x.Model.CloneByProto()).CloneByProto()).ToList());
        }

        private void Cut()
        {
            // Copy runs before Clear, or the buffer would get the emptied cells.
            Copy();
            Clear();
        }

        /// <summary>
        /// Puts the copied cells' contents and alignment at the same places relative to the paste
        /// anchor; places outside the table are skipped.
        /// </summary>
        private void Paste()
        {
            List<StatsTableCell> copied = ZenreVex.Common.Buffer.GetData<List<StatsTableCell>>();
            StatsTableCellViewModel anchor = GetPasteAnchor();
            // Offsets are taken from the copied block's top-left. E.g. copied (3,2) and (4,2)
            // pasted at (0,5) land at (0,5) and (1,5).
            int minColumn = copied.Min(x => x.Column);
            int minRow = copied.Min(x => x.Row);
            using (new UndoTransaction(UndoRedoManager, "Paste"))
            {
                foreach (StatsTableCell source in copied)
                {
                    // Only a cell starting at that exact place takes the paste, so a place inside
                    // a merged cell is skipped too.
                    StatsTableCellViewModel target = Cells.FirstOrDefault(x => x.Column == anchor.Column + source.Column - minColumn && x.Row == anchor.Row + source.Row - minRow);
                    if (target == null)
                    {
                        continue;
                    }

                    // A copied cell without content pastes as empty text.
                    target.SetContent(EditorFactory.GetViewModel<ProtoObject>(source.Content?.CloneByProto() ?? new TextCellContent(), UndoRedoManager, target));
                    target.SetAlignment(source.HorizontalAlignment, source.VerticalAlignment);
                }
            }
        }

        private void Clear()
        {
            using (new UndoTransaction(UndoRedoManager, "Clear"))
            {
                // Every selected cell becomes empty text, whatever its content was.
                SelectedCells.ToList().ForEach(x => x.SetTextContent(string.Empty));
            }
        }

        private bool ShouldMarkSelection(StatsTableCellViewModel cell)
        {
            // Cells past the column or row count get no selection mark.
            return cell.Column < ColumnsCount && cell.Row < RowsCount;
        }

        /// <summary>
        /// The focused cell keeps its own full outline.
        /// </summary>
        private bool ShouldUpdateSelectionBorder(StatsTableCellViewModel cell)
        {
            return !cell.IsFocused && ShouldMarkSelection(cell);
        }

        /// <summary>
        /// The picker of the whole selection aligns every selected cell, one undo step.
        /// </summary>
        private void OnAlignmentChanged(AlignmentDialogViewModel dialog, AlignmentDialogChangedEventArgs e)
        {
            using (new UndoTransaction(UndoRedoManager, "AlignSelectedCells"))
            {
                // Each cell's own picker raises its own changes; the transaction joins them into
                // one step.
                SelectedCells.ToList().ForEach(x => x.AlignmentDialog.Align(e.VerticalAlignment, e.HorizontalAlignment));
            }
        }
    }
}
