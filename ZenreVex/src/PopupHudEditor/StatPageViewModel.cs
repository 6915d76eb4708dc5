using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using PopupHudEditor.Popup.Commands.CreateTable;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// One tab of a popup in the editor: its items (stats tables, nested popups, diagrams...),
    /// which of them is selected, and the undo history of the tab.
    /// </summary>
    public class StatPageViewModel : ViewModelBase<StatPage>, ISelectable, IParent, IMultipleFiltersContainer, IMassCloneable
    {
        public readonly UndoRedoManager UndoRedoManager;
        private string name;
        private string title;
        private bool isSelected;
        private StatsTableViewModel focusedStatsTable;
        private Size workingAreaSize;

        public StatPageViewModel(StatPage model, UndoRedoManager undoRedoManager, object parent) : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            StatPageItems = new ObservableCollection<StatPageItemViewModel>();
            DeleleSelectedItemsCommand = new RelayCommand(DeleteSelectedItems, () => StatPageItems.Any(x => x.IsSelected));
            // A table needs at least one column and one row; a null parameter disables the
            // command.
            AddTableCommand = new RelayCommand<CreateTableCommandParameter>(x => AddTable(x.Columns, x.Rows), x => x != null && x.Columns > 0 && x.Rows > 0);
            AddHandsContainerCommand = new RelayCommand(() => AddContent(new HandsContainer()));
            // New preflop diagrams start at the size last created.
            AddPreflopDiagramCommand = new RelayCommand(() => AddContent(new PreflopDiagramOptions { SizeId = ConfigPreflopDiagram.I.LastCreatedDiagramSizeId }));
            // Enabled only while the focused table has selected cells.
            AddPostflopDiagramCommand = new RelayCommand(AddPostflopDiagram, () => FocusedStatsTable?.SelectedCells.Count > 0);
            // Enabled only when an EditorViewModel above this page allows the notes container.
            AddNotesIconCommand = new RelayCommand(AddNotesIcon, () => this.FindParent<EditorViewModel>()?.AllowNotesContainer == true);
            // Runs last, because SetModel fills StatPageItems and needs the collection to exist.
            SetModel(model);
        }

        public event Action<StatPageViewModel> Selected;

        public event Action<StatPageViewModel> Unselected;

        public ObservableCollection<StatPageItemViewModel> StatPageItems { get; }

        public ICommand DeleleSelectedItemsCommand { get; }

        public RelayCommand<CreateTableCommandParameter> AddTableCommand { get; }

        public ICommand AddHandsContainerCommand { get; }

        public ICommand AddPreflopDiagramCommand { get; }

        /// <summary>
        /// Puts a postflop diagram into the selected cells of the focused table (StatsTableViewModel
        /// merges them and grows the table as for a dropped diagram).
        /// </summary>
        public ICommand AddPostflopDiagramCommand { get; }

        /// <summary>
        /// Adds a one-cell table holding the notes icon, where the editor allows it (AllowNotesContainer).
        /// </summary>
        public ICommand AddNotesIconCommand { get; }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Repeats are ignored, so Selected and Unselected fire only on a real change.
                if (isSelected == value)
                {
                    return;
                }

                isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
                if (value)
                {
                    Selected?.Invoke(this);
                }
                else
                {
                    Unselected?.Invoke(this);
                }
            }
        }

        /// <summary>
        /// The stats table of the selected item, which the copy, cut, paste and delete keys act on.
        /// </summary>
        public StatsTableViewModel FocusedStatsTable
        {
            get { return focusedStatsTable; }
            set
            {
                focusedStatsTable = value;
                RaisePropertyChanged(nameof(FocusedStatsTable));
            }
        }

        /// <summary>
        /// The area that holds all items (from the origin to the farthest right and bottom edge).
        /// </summary>
        public Size WorkingAreaSize
        {
            get { return workingAreaSize; }
            set
            {
                workingAreaSize = value;
                RaisePropertyChanged(nameof(WorkingAreaSize));
            }
        }

        public override void SetModel(StatPage model)
        {
            Model = model;
            Name = model.Name;
            Title = model.Title;
            // Loaded items are added without undo, so loading leaves no history.
            StatPageItems.Clear();
            model.StatPageItems.ForEach(x => AddItem(CreateItem(x), false));
        }

        public override StatPage GetModel(StatPage model)
        {
            model.Name = Name;
            model.Title = Title;
            model.StatPageItems = StatPageItems.Select(x => x.GetModel()).ToList();
            return model;
        }

        /// <summary>
        /// The view model of a saved item, with the content's view model from EditorFactory.
        /// </summary>
        public StatPageItemViewModel CreateItem(StatPageItem model)
        {
            // The content gets no parent here; the item view model made below wraps it.
            ViewModelBase content = EditorFactory.GetViewModel(model.Content, UndoRedoManager, null);
            if (content is StatsTableViewModel table)
            {
                return new StatsTablePageItemViewModel(model, table, UndoRedoManager, this);
            }

            if (content is PreflopDiagramViewModel diagram)
            {
                return new PreflopDiagramPageItemViewModel(model, diagram, UndoRedoManager, this);
            }

            // Any other content gets the plain item view model.
            return new StatPageItemViewModel(model, content, UndoRedoManager, this);
        }

        /// <summary>
        /// Adds the item; undoable adds go to the tab's history.
        /// </summary>
        public void AddItem(StatPageItemViewModel item, bool undoable)
        {
            if (undoable)
            {
                // Undo removes the item. RemoveItem pushes an undoable re-add in turn, which gives
                // redo.
                UndoRedoManager.Push(new UndoRedoOperation<StatPageViewModel>(x => x.RemoveItem(item)), this, "AddItem");
            }

            StatPageItems.Add(item);
            item.Parent = this;
            item.Selected += OnItemSelected;
            item.Unselected += OnItemUnselected;
            UpdateWorkingAreaSize();
        }

        public void RemoveItem(StatPageItemViewModel item)
        {
            // Pushed before the change. Its undo re-adds the item undoably, which records a
            // removal again for redo.
            UndoRedoManager.Push(new UndoRedoOperation<StatPageViewModel>(x => x.AddItem(item, true)), this, "RemoveItem");
            // Deselected while still subscribed, so OnItemUnselected clears the focused table if
            // it belongs to this item.
            item.IsSelected = false;
            item.Selected -= OnItemSelected;
            item.Unselected -= OnItemUnselected;
            StatPageItems.Remove(item);
            UpdateWorkingAreaSize();
        }

        /// <summary>
        /// Adds a table of the given size at the top left, one undo step.
        /// </summary>
        public StatPageItemViewModel AddTable(int columns, int rows)
        {
            var table = new StatsTable { ColumnCount = columns, RowCount = rows };
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    // Default must give a new cell each time, since each one is changed and kept.
                    StatsTableCell cell = StatsTableCell.Default;
                    cell.Column = column;
                    cell.Row = row;
                    table.Cells.Add(cell);
                }
            }

            // E.g. 3 columns and 2 rows give 6 cells, (0,0) to (2,1), added row by row.
            return AddContent(table);
        }

        /// <summary>
        /// Adds an item with the given content (a table, a hands container, a preflop diagram) at
        /// the top left, one undo step.
        /// </summary>
        private StatPageItemViewModel AddContent(ProtoObject content)
        {
            // The NaN size is left unset; UpdateWorkingAreaSize counts it as 0.
            StatPageItemViewModel item = CreateItem(new StatPageItem { Bounds = new Rect(10, 10, double.NaN, double.NaN), Content = content });
            AddItem(item, true);
            // Selecting it unselects the other items and focuses its table.
            item.Select();
            return item;
        }

        private void AddPostflopDiagram()
        {
            // The command only runs while cells are selected, so Min and Max have input.
            List<StatsTableCellViewModel> cells = FocusedStatsTable.SelectedCells.ToList();
            int column = cells.Min(x => x.Column);
            int row = cells.Min(x => x.Row);
            // E.g. cells at columns 1 and 3, each spanning 1, give DropColumn 1 and Columns 4 - 1
            // = 3.
            FocusedStatsTable.Receive(new PostflopDiagramDragInfo
            {
                Diagram = new PostflopDiagramCellContent(),
                DropColumn = column,
                DropRow = row,
                Columns = cells.Max(x => x.Column + x.ColumnSpan) - column,
                Rows = cells.Max(x => x.Row + x.RowSpan) - row
            });
        }

        private void AddNotesIcon()
        {
            StatsTableCell cell = StatsTableCell.Default;
            cell.Content = new SystemStatCellContent { EntityId = ManualTreeHelper.SystemStatNotesIcon };
            AddContent(new StatsTable { ColumnCount = 1, RowCount = 1, Cells = { cell } });
        }

        public void UpdateWorkingAreaSize()
        {
            // E.g. an item at (10,10) 100 wide and one at (200,10) with NaN width give width 200.
            // An empty page gives 0 by 0.
            WorkingAreaSize = new Size(
                StatPageItems.Select(x => x.Bounds.X + (double.IsNaN(x.Bounds.Width) ? 0 : x.Bounds.Width)).DefaultIfEmpty(0).Max(),
                StatPageItems.Select(x => x.Bounds.Y + (double.IsNaN(x.Bounds.Height) ? 0 : x.Bounds.Height)).DefaultIfEmpty(0).Max());
        }

        public IEnumerable<object> GetChildren()
        {
            return StatPageItems;
        }

        public IEnumerable<int> GetFilterIds()
        {
            // 0 means no filter and is left out.
            return GetAllFilterContainers().Select(x => x.FilterId).Where(x => x != 0);
        }

        public IEnumerable<IFilterContainer> GetAllFilterContainers()
        {
            IEnumerable<object> contents = StatPageItems.Select(x => x.Content);
            // Contents that hold further filter containers are searched too.
            return contents.OfType<IFilterContainer>().Concat(contents.OfType<IMultipleFiltersContainer>().SelectMany(x => x.GetAllFilterContainers()));
        }

        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
        {
            // The copy gets its own undo history, and its items are added without undo.
            var page = new StatPageViewModel(new StatPage { Name = Name, Title = Title }, new UndoRedoManager(), parent);
            StatPageItems.ForEach(x => page.AddItem((StatPageItemViewModel)x.MassClone(dialogResult, page, massCloneHelper), false));
            return page;
        }

        private void DeleteSelectedItems()
        {
            // All removals form one undo step.
            using (new UndoTransaction(UndoRedoManager, "DeleteSelectedItems"))
            {
                // ToList first, because RemoveItem changes StatPageItems.
                StatPageItems.Where(x => x.IsSelected).ToList().ForEach(RemoveItem);
            }
        }

        /// <summary>
        /// One item is selected at a time; a selected stats table takes the table keys.
        /// </summary>
        private void OnItemSelected(StatPageItemViewModel item)
        {
            // Snapshot first, because unselecting raises Unselected on each of the other items.
            StatPageItems.Where(x => x != item && x.IsSelected).ToList().ForEach(x => x.IsSelected = false);
            // Null when the selected item is not a table.
            FocusedStatsTable = item.Content as StatsTableViewModel;
        }

        private void OnItemUnselected(StatPageItemViewModel item)
        {
            // The focus is cleared only if it belongs to this item; another item may have taken it
            // already.
            if (FocusedStatsTable != null && FocusedStatsTable == item.Content)
            {
                FocusedStatsTable = null;
            }
        }
    }
}
