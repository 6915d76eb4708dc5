/*
 * Holds the editable state of a popup: its list of tab pages, the selected page, background colour
 * and tab placement, loaded by SetModel and written back by GetModel. Tab insertions and removals
 * go through InsertStatPage and RemoveStatPage, which push their inverse onto TabsUndoRedoManager,
 * so add, paste, remove and mass-clone actions can be undone. Each page has its own
 * UndoRedoManager, separate from the tab-level one. IsTabsBottom and IsTabsVertical are kept
 * mutually exclusive and between them decide TabsPlacement, which drives the margins from
 * GetNonWorkingAreaThickness.
 */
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
    public partial class PopupViewModel : ViewModelBase<Popup>, IParent, IMultipleFiltersContainer, IMassCloneable
    {
        /// <summary>
        /// True only while SetModel runs, so that the selection set during loading skips the
        /// GCHelper call in the SelectedStatPage setter.
        /// </summary>
        private bool isLoading;

        public bool IsRootPopup { get; set; }
        public override void SetModel(Popup model)
        {
            isLoading = true;

            // Loaded pages are assigned directly, not through InsertStatPage, so no undo entry is
            // pushed and the Selected/Unselected handlers are not attached here.
            StatPages = model.StatPages.ToObservableCollection(x => new StatPageViewModel(x, new UndoRedoManager(), this));
            SelectedStatPage = StatPages.FirstOrDefault();

            Background = model.Background;
            BackgroundColorPicker.SelectedColor = model.Background;

            IsSmallerTabs = model.IsSmallerTabsSize;

            // TabsPlacement is not copied; these two setters derive it. BottomLeft gives bottom
            // true and vertical false; LeftTop gives vertical true; any other value leaves both
            // false, which ends as TopLeft.
            IsTabsBottom = model.TabsPlacement == PopupTabsPlacement.BottomLeft;
            IsTabsVertical = model.TabsPlacement == PopupTabsPlacement.LeftTop;
            isLoading = false;
        }

        /// <summary>
        /// Writes into the passed model and returns that same instance; the page list is rebuilt
        /// from each page's own GetModel.
        /// </summary>
        public override Popup GetModel(Popup model)
        {
            model.TabsPlacement = TabsPlacement;
            model.Background = Background;
            model.IsSmallerTabsSize = IsSmallerTabs;

            model.StatPages = StatPages.Select(x => x.GetModel()).ToList();

            return model;
        }

        public UndoRedoManager TabsUndoRedoManager;

        private ObservableCollection<StatPageViewModel> statPages;
        public ObservableCollection<StatPageViewModel> StatPages
        {
            get { return statPages; }
            set
            {
                statPages = value;
                RaisePropertyChanged(nameof(StatPages));
            }
        }

        public StatPageViewModel FirstStatPage => StatPages.FirstOrDefault();

        private StatPageViewModel selectedStatPage;
        public StatPageViewModel SelectedStatPage
        {
            get { return selectedStatPage; }
            set
            {
                // Computed before the field changes, since afterwards value always equals
                // selectedStatPage.
                bool raiseUndo = !isLoading && value != selectedStatPage;

                selectedStatPage = value;
                if (value != null && !value.IsSelected)
                    value.IsSelected = true;
                RaisePropertyChanged(nameof(SelectedStatPage));

                if (raiseUndo)
                {
                    GCHelper.CollectAndLog();
                }
            }
        }

        private PopupTabsPlacement tabsPlacement;
        public PopupTabsPlacement TabsPlacement
        {
            get { return tabsPlacement; }
            set
            {
                tabsPlacement = value;
                RaisePropertyChanged(nameof(TabsPlacement));
            }
        }

        private bool isSmallerTabs;
        public bool IsSmallerTabs
        {
            get { return isSmallerTabs; }
            set
            {
                isSmallerTabs = value;
                RaisePropertyChanged(nameof(IsSmallerTabs));
            }
        }

        private string background;
        public string Background
        {
            get { return background; }
            set
            {
                background = value;
                RaisePropertyChanged(nameof(Background));
            }
        }

        private ColorPickerViewModel backgroundColorPicker;
        public ColorPickerViewModel BackgroundColorPicker
        {
            get { return backgroundColorPicker; }
            set
            {
                backgroundColorPicker = value;
                RaisePropertyChanged(nameof(BackgroundColorPicker));
            }
        }

        private bool isTabsVertical;
        public bool IsTabsVertical
        {
            get { return isTabsVertical; }
            set
            {
                isTabsVertical = value;
                // isTabsVertical is assigned first so that IsTabsBottom = false sees vertical as
                // true and skips its TopLeft branch; the final placement is then LeftTop.
                if (value)
                {
                    IsTabsBottom = false;
                    TabsPlacement = PopupTabsPlacement.LeftTop;
                }
                else if (!IsTabsBottom)
                {
                    TabsPlacement = PopupTabsPlacement.TopLeft;
                }
                RaisePropertyChanged(nameof(IsTabsVertical));
            }
        }

        private bool isTabsBottom;
        public bool IsTabsBottom
        {
            get { return isTabsBottom; }
            set
            {
                isTabsBottom = value;
                // Mirrors IsTabsVertical: setting one flag true clears the other, and clearing one
                // while the other is false falls back to TopLeft.
                if (value)
                {
                    IsTabsVertical = false;
                    TabsPlacement = PopupTabsPlacement.BottomLeft;
                }
                else if (!IsTabsVertical)
                {
                    TabsPlacement = PopupTabsPlacement.TopLeft;
                }
                RaisePropertyChanged(nameof(IsTabsBottom));
            }
        }

        public ICommand AddNewTabCommand { get; set; }

        public RelayCommand<StatPageViewModel> RemoveTabCommand { get; set; }
        public RelayCommand<StatPageViewModel> PasteCommand { get; set; }

        public RelayCommand<StatPageViewModel> MassClonePageCommand
        {
            get
            {
                // A fresh command is built on every get; it is enabled only for a page with at
                // least one filter id.
                return new RelayCommand<StatPageViewModel>(MassCloneTabExecute,
                    x => x != null && x.GetFilterIds().Any());
            }
        }

        public ICommand TabsUndoCommand
        {
            get { return new RelayCommand(TabsUndoRedoManager.Undo, HasTabsUndoCommand); }
        }

        public ICommand TabsRedoCommand
        {
            get { return new RelayCommand(TabsUndoRedoManager.Redo, HasTabsRedoCommand); }
        }

        public RelayCommand<PopupTabsPlacement> SwitchTabsPlacementCommand
        {
            get { return new RelayCommand<PopupTabsPlacement>(SwitchTabsPlacementExecute, CanSwitchTabsPlacementExecute); }
        }

        private void InitCommands()
        {
            AddNewTabCommand = new RelayCommand(AddNewTabExecute);
            PasteCommand = new RelayCommand<StatPageViewModel>(PasteExecute, PasteCanExecute);
            RemoveTabCommand = new RelayCommand<StatPageViewModel>(RemoveTabExecute);
        }

        /// <summary>
        /// Order matters for the final value. For LeftTop while both flags are false, IsTabsBottom
        /// = false briefly sets TopLeft, and IsTabsVertical = true then sets LeftTop.
        /// </summary>
        public void SwitchTabsPlacementExecute(PopupTabsPlacement placement)
        {
            TabsPlacement = placement;
            IsTabsBottom = placement == PopupTabsPlacement.BottomLeft;
            IsTabsVertical = placement == PopupTabsPlacement.LeftTop;
        }

        private bool PasteCanExecute(StatPageViewModel arg)
        {
            return Buffer.GetData<StatPageViewModel>() != null;
        }

        private void PasteExecute(StatPageViewModel arg)
        {
            var statPage = Buffer.GetData<StatPageViewModel>();
            // A null or unknown target page appends at the end. Example: with 3 pages and an
            // argument not in StatPages, IndexOf gives -1, so the page goes in at index 3.
            var index = arg != null ? StatPages.IndexOf(arg) : StatPages.Count;
            if (index < 0)
                index = StatPages.Count;

            // The new page is built from a clone of the buffered page's model with a fresh
            // UndoRedoManager; InsertStatPage records the undo step.
            InsertStatPage(index, new StatPageViewModel(statPage.GetModel().Clone(), new UndoRedoManager(), this));
        }


        private void AddNewTabExecute()
        {
            // Groups the insert and the selection under one "AddNewTab" undo entry.
            using (new UndoTransaction(TabsUndoRedoManager, "AddNewTab"))
            {
                var statPage = new StatPageViewModel(new StatPage { Name = "New tab" }, new UndoRedoManager(), this);
                AddStatPage(statPage);
                // Set after AddStatPage, once the page is in StatPages and its Selected/Unselected
                // handlers are attached.
                statPage.IsSelected = true;
            }
        }

        private void RemoveTabExecute(StatPageViewModel statPage)
        {
            using (new UndoTransaction(TabsUndoRedoManager, "RemoveTab"))
            {
                var index = StatPages.IndexOf(statPage);

                if (index < 0)
                    return;

                RemoveStatPage(statPage);

                // Selects the neighbour of the removed tab. With pages A, B, C: removing B (index
                // 1) leaves 2 > 1, so C is selected; removing C (index 2) selects B; removing the
                // only page selects nothing.
                if (StatPages.Count > index)
                {
                    StatPages[index].IsSelected = true;
                }
                else if (index > 0)
                {
                    StatPages[index - 1].IsSelected = true;
                }
            }
        }


        private void MassCloneTabExecute(StatPageViewModel statPage)
        {
            // Runs only when the mass-clone feature is permitted; otherwise the command does
            // nothing.
            if (ProductIntegrationController.ByWin.ProductPermissions.CanAccess(ProductFeature.ByWin.MassCloneField))
            {
                // The dialog gets each non-zero filter id once; a null result means nothing is
                // cloned.
                var dialogResult = Workflow.Get<IMassCloneDialogService>().ShowDialog(statPage.GetFilterIds().NotEqual(0).Distinct().ToList());

                if (dialogResult != null)
                {
                    var newStatPage = new StatPageViewModel(new StatPage { Title = statPage.Title }, new UndoRedoManager(),
                        this);

                    // Set before AddStatPage, so InsertStatPage sees IsSelected and makes the new
                    // page SelectedStatPage.
                    newStatPage.IsSelected = true;
                    var massCloneHelper = new MassCloneHelper();
                    // Each item is mass-cloned into the new page, which keeps only the source
                    // Title, and the new page is appended as the last tab.
                    statPage.StatPageItems.Select(x => x.MassClone(dialogResult, newStatPage, massCloneHelper)).Cast<StatPageItemViewModel>()
                        .ForEach(x => newStatPage.AddItem(x, true));
                    AddStatPage(newStatPage);
                }
            }
        }

        public void AddStatPage(StatPageViewModel statPage)
        {
            InsertStatPage(StatPages.Count, statPage);
        }

        public void InsertStatPage(int index, StatPageViewModel statPage)
        {
            // The inverse is pushed before the list changes. RemoveStatPage in turn pushes
            // InsertStatPage, so each operation records the other as its undo.
            TabsUndoRedoManager.Push<PopupViewModel>(x => x.RemoveStatPage(statPage), this, "InsertStatPage");
            StatPages.Insert(index, statPage);
            statPage.Selected += TabSelected;
            statPage.Unselected += TabUnselected;
            if (statPage.IsSelected)
            {
                SelectedStatPage = statPage;
            }
            // Parent is set on every insert, including pages cloned or pasted from another popup.
            statPage.Parent = this;
        }

        public void RemoveStatPage(StatPageViewModel statPage)
        {
            // The index is taken before removal so the undo step puts the page back in its old
            // position.
            int index = StatPages.IndexOf(statPage);
            TabsUndoRedoManager.Push<PopupViewModel>(x => x.InsertStatPage(index, statPage), this, "RemoveStatPage");
            StatPages.Remove(statPage);
            statPage.Selected -= TabSelected;
            statPage.Unselected -= TabUnselected;
        }

        /// <summary>
        /// Margins are left, top, right and bottom. TopLeft reserves 35 on top, or 20 with smaller
        /// tabs; LeftTop reserves 50 on the left; any other placement, including BottomLeft,
        /// reserves 50 at the bottom.
        /// </summary>
        public Thickness GetNonWorkingAreaThickness()
        {
            const double statTabSpacing = 2.0;
            if (TabsPlacement == PopupTabsPlacement.TopLeft)
            {
                const int verticalOffset = 35;
                if (IsSmallerTabs)
                    return new Thickness(statTabSpacing, verticalOffset - 15, statTabSpacing, statTabSpacing);
                return new Thickness(statTabSpacing, verticalOffset, statTabSpacing, statTabSpacing);
            }

            if (TabsPlacement == PopupTabsPlacement.LeftTop)
            {
                const int horizontalOffset = 50;
                return new Thickness(horizontalOffset, 2, statTabSpacing, statTabSpacing);
            }

            return new Thickness(2, 2, statTabSpacing, 50);
        }

        private void TabUnselected(StatPageViewModel obj)
        {
            // Clears the selection whichever page raised the event.
            SelectedStatPage = null;
        }

        private void TabSelected(StatPageViewModel statPage)
        {
            SelectedStatPage = statPage;
        }

        public IEnumerable<object> GetChildren()
        {
            return StatPages;
        }

        public IEnumerable<int> GetFilterIds()
        {
            // Flattened across pages, so ids can repeat and can include 0; MassCloneTabExecute
            // filters those out.
            return StatPages.SelectMany(x => x.GetFilterIds());
        }

        public IEnumerable<IFilterContainer> GetAllFilterContainers()
        {
            return StatPages.SelectMany(x => x.GetAllFilterContainers());
        }

        /// <summary>
        /// Builds a new popup under the given parent and adds a mass-cloned copy of each page in
        /// order; the adds are recorded on the new popup's TabsUndoRedoManager.
        /// </summary>
        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
        {
            var newPopup = new PopupViewModel(new Popup(), parent);
            StatPages.ForEach(x => newPopup.AddStatPage((StatPageViewModel)x.MassClone(dialogResult, newPopup, massCloneHelper)));
            return newPopup;
        }

        private bool HasTabsUndoCommand()
        {
            return TabsUndoRedoManager.HasUndoOperations;
        }

        private bool HasTabsRedoCommand()
        {
            return TabsUndoRedoManager.HasRedoOperations;
        }

        private bool CanSwitchTabsPlacementExecute(PopupTabsPlacement placement)
        {
            // Disables the command for the placement that is already active.
            return TabsPlacement != placement;
        }

        private void SetBackground(string colorHex)
        {
            // Changes only Background; BackgroundColorPicker is left as it is.
            Background = colorHex;
        }
    }
}
