using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The popup/HUD editor: the edited (root) popup, the popup whose tab is being worked on, the
    /// element shown in the properties panel, and undo/redo of the current tab.
    /// </summary>
    public class EditorViewModel : ObservableObject
    {
        private PopupViewModel rootPopup;
        private PopupViewModel selectedPopup;
        private object selectedItem;
        private bool allowDisplayOptions = true;
        private bool allowNotesContainer = true;

        public EditorViewModel()
        {
            UndoCommand = new RelayCommand(() => CurrentUndoRedoManager.Undo(), () => CurrentUndoRedoManager?.HasUndoOperations == true);
            RedoCommand = new RelayCommand(() => CurrentUndoRedoManager.Redo(), () => CurrentUndoRedoManager?.HasRedoOperations == true);
            SearchFilterCommand = new RelayCommand(SearchFilter, () => FocusedStatsTable?.SelectedCells.Count > 0);
        }

        public ICommand UndoCommand { get; }

        /// <summary>
        /// The stored filters, offered in the filters panel.
        /// </summary>
        public List<Filter> Filters => Workflow.Get<Repository<Filter>>()?.ListObjects;

        /// <summary>
        /// The stored expression stats and badges, offered beside the filters.
        /// </summary>
        public List<ExpressionStat> ExpressionStats => Workflow.Get<Repository<ExpressionStat>>()?.ListObjects;

        public List<Badge> Badges => Workflow.Get<Repository<Badge>>()?.ListObjects;

        public ICommand RedoCommand { get; }

        /// <summary>
        /// Finds a stored filter by name (the search-in-list dialog) and puts it into the selected
        /// cells of the focused table.
        /// </summary>
        public ICommand SearchFilterCommand { get; }

        private StatsTableViewModel FocusedStatsTable => SelectedPopup?.SelectedStatPage?.FocusedStatsTable;

        public PopupViewModel RootPopup
        {
            get { return rootPopup; }
            set
            {
                rootPopup = value;
                RaisePropertyChanged(nameof(RootPopup));
                SelectedPopup = value;
            }
        }

        /// <summary>
        /// The popup whose tabs are worked on: the root popup or a popup placed in one of its tabs.
        /// </summary>
        public PopupViewModel SelectedPopup
        {
            get { return selectedPopup; }
            set
            {
                selectedPopup = value;
                RaisePropertyChanged(nameof(SelectedPopup));
            }
        }

        /// <summary>
        /// What the properties panel shows: the last selected item or cell.
        /// </summary>
        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        public bool AllowDisplayOptions
        {
            get { return allowDisplayOptions; }
            set
            {
                allowDisplayOptions = value;
                RaisePropertyChanged(nameof(AllowDisplayOptions));
            }
        }

        public bool AllowNotesContainer
        {
            get { return allowNotesContainer; }
            set
            {
                allowNotesContainer = value;
                RaisePropertyChanged(nameof(AllowNotesContainer));
            }
        }

        /// <summary>
        /// The history of the tab being worked on.
        /// </summary>
        public UndoRedoManager CurrentUndoRedoManager => SelectedPopup?.SelectedStatPage?.UndoRedoManager;

        private void SearchFilter()
        {
            var found = SearchDialogService<MultiEntityViewModel<Filter>>.ShowSearchDialog("Filter", Filters.Select(x => new MultiEntityViewModel<Filter>(x)));
            if (found == null)
                return;
            using (new UndoTransaction(CurrentUndoRedoManager, "SearchFilter"))
                FocusedStatsTable.SelectedCells.ToList().ForEach(x => x.Receive(found.Model));
        }

        /// <summary>
        /// Called when an item or a cell of the working area gets selected; a popup placed in a tab
        /// becomes the popup worked on.
        /// </summary>
        public void OnItemInWorkingAreaSelected(object item)
        {
            SelectedItem = item;
            if (item is PopupViewModel popup)
            {
                SelectedPopup = popup;
            }
        }
    }
}
