/*
 * Keeps the state of a report filter: the filter being edited in a popup, the removable cells that
 * summarize which criteria differ from a default filter, the saved filter file in use, and a
 * snapshot of the filter last applied. Every change goes through LoadFilter, which does nothing
 * unless the candidate differs from that snapshot. When it proceeds, it rebuilds the cells, stores
 * a new snapshot, updates the edit model and notifies the observer. Three flags are set around
 * command bodies to suppress steps that would otherwise run again. Closing the popup normally
 * applies the edited filter, so Apply and Reset must turn that off while they run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.DataView.Reports;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Properties;
using Microsoft.Practices.Prism;

namespace ZenreVex.DataView
{
    public partial class ReportFilterStateViewModel : ObservableObject, IActiveReportFilterProvider
    {
        /// <summary>
        /// Notified at the end of every LoadFilter call that gets past its change check. It
        /// receives the shared state object and the flag true.
        /// </summary>
        private readonly IReportFiltersStateChangedObserver _reportFiltersStateChangedObserver;
        /// <summary>
        /// Created on first use in FetchReportFilterState and then overwritten in place on each
        /// call, so the observer always receives this same instance.
        /// </summary>
        private ReportFiltersStateInfo _reportFilterStateInfo;

        /// <summary>
        /// Set while a single cell is removed. LoadFilter then leaves FilterCells alone, because
        /// the cell was already taken out of the list directly.
        /// </summary>
        private bool _removeFilterCellInProgress;
        /// <summary>
        /// Set while Reset runs, so closing the popup does not apply the filter that was being
        /// edited.
        /// </summary>
        private bool _clearFilterInProgress;
        /// <summary>
        /// Set while Apply runs. It stops the popup-close handler from running Apply a second time,
        /// and stops LoadFilter from pushing the filter back into the edit model it was just read
        /// from.
        /// </summary>
        private bool _skipReportUpdatingOnChange;
        /// <summary>
        /// The same reference that was last passed to LoadFilter, so it may be changed later by
        /// whoever owns that object.
        /// </summary>
        private ReportFilter _activeFilter;
        /// <summary>
        /// A clone of the last loaded filter, used only for change detection, so later edits to
        /// ActiveFilter or the edit model cannot alter it.
        /// </summary>
        private ReportFilter _appliedFilter;

        /// <summary>
        /// The saved filter file in use; null means the filter is a custom, unsaved one.
        /// </summary>
        private ReportFilterFileInfo _activeFileFilter;


        private ReportFilterViewModel _reportFilter;
        private ObservableCollection<ReportFilterCellViewModel> _filterCells;
        private ReportFilterFileDialogViewModel _fileDialog;
        private ReportLastFiltersDialogViewModel _lastFiltersDialog;
        private bool _isPopupOpened;

        public bool IsCustomFilterSelected => ActiveFileFilter == null;

        public ReportFilterFileInfo ActiveFileFilter
        {
            get { return _activeFileFilter; }
            set
            {
                // The reference check prevents repeated notifications to LastFiltersDialog when
                // the same file is assigned again.
                if (_activeFileFilter == value)
                    return;

                _activeFileFilter = value;
                RaisePropertyChanged(nameof(ActiveFileFilter));
                HandleActiveFilterFileInfoSwitch(value);
            }
        }

        public ReportFilterViewModel ReportFilter
        {
            get { return _reportFilter; }
            set
            {
                _reportFilter = value;
                RaisePropertyChanged(nameof(ReportFilter));
            }
        }

        public ObservableCollection<ReportFilterCellViewModel> FilterCells
        {
            get { return _filterCells; }
            set
            {
                _filterCells = value;
                RaisePropertyChanged(nameof(FilterCells));
            }
        }

        public ReportFilterFileDialogViewModel FileDialog
        {
            get { return _fileDialog; }
            set
            {
                _fileDialog = value;
                RaisePropertyChanged(nameof(FileDialog));
            }
        }

        public ReportLastFiltersDialogViewModel LastFiltersDialog
        {
            get { return _lastFiltersDialog; }
            set
            {
                _lastFiltersDialog = value;
                RaisePropertyChanged(nameof(LastFiltersDialog));
            }
        }

        public bool IsPopupOpened
        {
            get { return _isPopupOpened; }
            set
            {
                // Compared before assignment: the property-changed event is raised on every set,
                // but the show/hide handling runs only on a real transition.
                bool check = _isPopupOpened != value;
                _isPopupOpened = value;
                RaisePropertyChanged(nameof(IsPopupOpened));

                if (check)
                {
                    // The two arguments are always opposites. Only the closing case (hide true,
                    // open false) has any effect.
                    HandleFilterShowHideEvent(hide: !value, open: value);
                }
            }
        }

        public ICommand ApplyFilterCommand
        {
            get
            {
                // A new command is built on each get. Its body runs with the skip flag set, so
                // closing the popup here does not re-enter Apply through
                // HandleFilterShowHideEvent.
                return new RelayCommand(() =>
                {
                    _skipReportUpdatingOnChange = true;

                    IsPopupOpened = false;

                    // Stays null when there is no edit model. HasCustomFilterChanged then compares
                    // "no filter" against the applied snapshot.
                    var filter = (ReportFilter)null;

                    if (ReportFilter != null)
                    {
                        filter = ReportFilter.GetModel();
                    }

                    // When the edited filter equals the snapshot, nothing happens, so applying an
                    // unchanged filter keeps the current ActiveFileFilter.
                    if (HasCustomFilterChanged(filter))
                    {
                        HandleCustomFilterChange(filter);
                    }

                    _skipReportUpdatingOnChange = false;
                });
            }
        }

        public ICommand ResetFilterCommand
        {
            get
            {
                // The clear flag makes closing the popup skip Apply. Loading null then resets the
                // edit model to a new default filter, because the skip flag is not set. If no
                // filter was applied before, LoadFilter(null) returns early and the edit model
                // keeps whatever was typed.
                return new RelayCommand(() =>
                {
                    _clearFilterInProgress = true;
                    IsPopupOpened = false;
                    HandleFilterDeactivation();
                    _clearFilterInProgress = false;
                });
            }
        }

        /// <summary>
        /// The command whose handler is RemoveFilterCellCommand_Executed, taking the cell to
        /// remove.
        /// </summary>
        public RelayCommand<ReportFilterCellViewModel> RemoveFilterCellCommand { get; set; }

        /// <summary>
        /// Removes one cell and then clears that criterion in a filter read from the edit model,
        /// using the cell's own clear action. For example, the IsZoom cell sets IsZoom back to
        /// false. The result is loaded as a custom filter, so any saved file is deactivated and the
        /// dialog is told that no file is active. The flag keeps LoadFilter from rebuilding the
        /// list that was just edited by hand.
        /// </summary>
        private void RemoveFilterCellCommand_Executed(ReportFilterCellViewModel cell)
        {
            _removeFilterCellInProgress = true;

            FilterCells.Remove(cell);
            ReportFilter filter = ReportFilter.GetModel();
            cell.ClearValueAction(filter);
            ActiveFileFilter = null;
            LastFiltersDialog.HandleActiveFilterSwitched(null);
            HandleCustomFilterChange(filter);
            _removeFilterCellInProgress = false;
        }

        private void HandleFilterShowHideEvent(bool hide, bool open)
        {
            // Opening the popup never applies anything; only closing does.
            if (open)
                return;

            // Inside Apply or Reset the caller handles the filter itself, so the implicit apply on
            // close is skipped.
            if (_skipReportUpdatingOnChange || _clearFilterInProgress)
                return;

            ApplyFilterCommand.Execute(null);
        }

        private void HandleActiveFilterFileInfoSwitch(ReportFilterFileInfo fileInfo)
        {
            // Forwards ActiveFileFilter, which the setter has already updated, so it equals the
            // value that was just assigned.
            LastFiltersDialog.HandleActiveFilterSwitched(ActiveFileFilter);
        }

        private void HandleFiltersLoaded(List<ReportFilterFileInfo> savedFilters)
        {
            // A null or empty list changes nothing, not even the dialog.
            if (savedFilters == null || savedFilters.Count == 0)
                return ;

            LastFiltersDialog.HandleFiltersLoaded(savedFilters);

            // The first entry becomes active, so the order of the list decides which filter is
            // loaded.
            ReloadFilter(savedFilters[0]);
        }

        private void HandleFilterFileSavedAs(ReportFilterSavedAsEventArgs e)
        {
            // Only a rename of an existing file gets here. A first save has a null PreviousPath,
            // and saving to the same path changes nothing in the dialog.
            if (e.PreviousPath != null && e.NewPath != e.PreviousPath)
            {
                //When existing filter file name changed 
                LastFiltersDialog.HandleFilterFileNameChanged(e.ReportFilterFileInfo, e.PreviousPath);
            }

            // When a custom filter was active, the dialog is told about the new file before the
            // setter below runs. The setter also notifies the dialog through
            // HandleActiveFilterFileInfoSwitch whenever the reference changes.
            if (ActiveFileFilter == null)
                LastFiltersDialog.HandleActiveFilterSwitched(e.ReportFilterFileInfo);

            ActiveFileFilter = e.ReportFilterFileInfo;
        }

        private void HandleFilterActivated(ReportFilterFileInfo filterInfo)
        {
            ReloadFilter(filterInfo);
        }

        private void HandleSelectedCustomFilter()
        {
            // Requires ActiveFileFilter to be non-null. The file is reloaded only when its filter
            // differs from the applied snapshot.
            if (HasCustomFilterChanged(ActiveFileFilter.Filter))
            {
                ReloadFilter(ActiveFileFilter);
            }
        }

        private void HandleFilterDeactivation()
        {
            // The file is cleared before loading, so the state sent to the observer by LoadFilter
            // already reports a custom filter.
            ActiveFileFilter = null;
            LoadFilter(null);
        }

        private void HandleCustomFilterChange(ReportFilter filter)
        {
            ActiveFileFilter = null;
            LoadFilter(filter);
        }

        private void ReloadFilter(ReportFilterFileInfo fileInfo, bool rememberForLastFiltersDialog = true)
        {
            // Set before loading so FetchReportFilterState reports this file as active.
            ActiveFileFilter = fileInfo;

            // The file's filter is cloned, so edits made later in the popup or through cell
            // removal do not change the filter stored in the file info.
            LoadFilter(fileInfo != null ? fileInfo.Filter.CloneByProto() : (ReportFilter)null);
        }

        private void LoadFilter(ReportFilter filter)
        {
            // This is the single gate for every load. If the candidate equals the applied
            // snapshot, no cells, snapshot, edit model or notification are touched.
            var imActive = HasCustomFilterChanged(filter);
            if (!imActive)
                return;

            if (!_removeFilterCellInProgress)
                RefreshReportFilterCells(filter);

            // Cloned so that mutations to filter, which becomes ActiveFilter and may become the
            // edit model's model, cannot make a later comparison wrongly report "unchanged".
            _appliedFilter = filter != null ? filter.CloneByProto() : null;
            ActiveFilter = filter;

            // During Apply the edit model already holds this filter, so it is not replaced.
            if (!_skipReportUpdatingOnChange)
                UpdateReportFilterModel(filter);

            // Runs last so the state it reads (file, active filter, last files) already reflects
            // this load.
            _reportFiltersStateChangedObserver.OnReportFiltersStateChanged(FetchReportFilterState(), true);
        }

        private void UpdateReportFilterModel(ReportFilter filter)
        {
            // A null filter is replaced by a default ReportFilter, so the edit model never holds
            // null.
            if (filter is null)
                filter = new ReportFilter();

            // The edit view model is created on first use; after that the existing instance gets
            // the new model.
            if (ReportFilter is null)
            {
                ReportFilter = new ReportFilterViewModel(filter, true, null);
                return;
            }

            ReportFilter.Model = filter;
            ReportFilter.SetModel(filter);
        }

        private void RefreshReportFilterCells(ReportFilter a)
        {
            // The cells are always cleared first; a null filter leaves the list empty.
            FilterCells.Clear();

            if (a == null)
                return;

            FilterCells.AddRange(ToFilterCells(a));
        }

        
        private ReportFiltersStateInfo FetchReportFilterState()
        {
            if (_reportFilterStateInfo == null)
                _reportFilterStateInfo = new ReportFiltersStateInfo();

            // A custom filter is reported only when no file is active and the filter restricts
            // hands. For example, no file plus a filter whose HitsAllHands() is true reports
            // CustomFilter as null.
            _reportFilterStateInfo.CustomFilter = ActiveFileFilter == null && ActiveFilter != null && ActiveFilter.HitsAllHands() == false ? ActiveFilter : null;
            _reportFilterStateInfo.ActiveFilterFile = ActiveFilterFilePath;
            // The names come from the dialog's current LastFilters list, in that order.
            _reportFilterStateInfo.LastFiltersFiles = LastFiltersDialog.LastFilters.Select(x => x.Model.FileName).ToList();

            return _reportFilterStateInfo;
        }

        public ReportFilter ActiveFilter
        {
            get { return _activeFilter; }
            // Set only in LoadFilter, together with the snapshot.
            private set { _activeFilter = value; }
        }
        public string ActiveFilterFilePath => ActiveFileFilter?.FileName;

        private IEnumerable<ReportFilterCellViewModel> ToFilterCells(ReportFilter filter)
        {
            // A fresh ReportFilter serves as the default to compare against. Each cell's clear
            // action puts its criterion back to this default value, or to null or false where the
            // code does that instead.
            var defFilter = new ReportFilter();
            var defHandFilter = defFilter.ReportHandDataFilter;
            var defTrnyFilter = defFilter.TournamentInfoFilter;

            ReportHandDataFilter handFilter = filter.ReportHandDataFilter;
            TournamentInfoFilter trnyFilter = filter.TournamentInfoFilter;

            if (handFilter.Room != defHandFilter.Room)
            {
                // Room is compared with != against the default. The label reads .Value, so a
                // non-default Room is expected to have a value.
                yield return new ReportFilterCellViewModel(Properties.Poker.Room + ": " + handFilter.Room.Value.FullName(), (x) => x.ReportHandDataFilter.Room = defHandFilter.Room);
            }

            // Range criteria get a cell only when Overlaps with the default range returns false.
            // The same test is used for the hand ranges below and the tournament ranges later.
            if (handFilter.FishCount.Overlaps(defHandFilter.FishCount) == false)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.FishCount + ": " + handFilter.FishCount.ToStringRounded(), (x) => x.ReportHandDataFilter.FishCount = defHandFilter.FishCount);
            }

            if (handFilter.BbAmount.Overlaps(defHandFilter.BbAmount) == false)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.BigBlindSize + ": " + handFilter.BbAmount.ToStringRounded(), (x) => x.ReportHandDataFilter.BbAmount = defHandFilter.BbAmount);
            }

            if (handFilter.PlayersInHand.Overlaps(defHandFilter.PlayersInHand) == false)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.PlayersInHand + ": " + handFilter.PlayersInHand.ToStringRounded(), (x) => x.ReportHandDataFilter.PlayersInHand = defHandFilter.PlayersInHand);
            }

            if (handFilter.TableSize.Overlaps(defHandFilter.TableSize) == false)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.TableSize + ": " + handFilter.TableSize.ToStringRounded(), (x) => x.ReportHandDataFilter.TableSize = defHandFilter.TableSize);
            }

            if (handFilter.InitialStacksize.Overlaps(defHandFilter.InitialStacksize) == false)
            {
                yield return new ReportFilterCellViewModel(Properties.PopupHudEditor.InitialStacksize + ": " + handFilter.InitialStacksize.ToStringRounded(), (x) => x.ReportHandDataFilter.InitialStacksize = defHandFilter.InitialStacksize);
            }

            // DistanceToFish is not compared with the default: any non-null value gets a cell, and
            // clearing sets it to null.
            if (handFilter.DistanceToFish != null)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.DistanceToFish + ": " + handFilter.DistanceToFish, (x) => x.ReportHandDataFilter.DistanceToFish = null);
            }

            if (handFilter.MaxFishVpip.Overlaps(defHandFilter.MaxFishVpip) == false)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.FishVpip + ": " + handFilter.MaxFishVpip.ToStringRounded(), (x) => x.ReportHandDataFilter.MaxFishVpip = defHandFilter.MaxFishVpip);
            }

            if (handFilter.CurrentSessionLengthMinutes.Overlaps(defHandFilter.CurrentSessionLengthMinutes) == false)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.CurrentSessionLengthMinutes + ": " + handFilter.CurrentSessionLengthMinutes.ToStringRounded(), (x) => x.ReportHandDataFilter.CurrentSessionLengthMinutes = defHandFilter.CurrentSessionLengthMinutes);
            }

            // Shown when either bound is non-zero. For example, left 8 and right 17 give
            // "08:00-17:00". Clearing sets both bounds to 0.
            if (!handFilter.DatePlayedHourLeft.Equals(0) || !handFilter.DatePlayedHourRight.Equals(0))
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.DateTimeHourPlayed + ": " + handFilter.DatePlayedHourLeft.ToString("00") + ":00-" + handFilter.DatePlayedHourRight.ToString("00") + ":00", (x) => {
                    x.ReportHandDataFilter.DatePlayedHourLeft = 0;
                    x.ReportHandDataFilter.DatePlayedHourRight = 0;
                });
            }

            // Each boolean flag below gets a cell only when true, and clearing sets it to false.
            if (handFilter.IsZoom)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.IsZoom, (x) => x.ReportHandDataFilter.IsZoom = false);
            }

            if (handFilter.IsCap)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.IsCap, (x) => x.ReportHandDataFilter.IsCap = false);
            }

            if (handFilter.IsRegularTable)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.RegularTable, (x) => x.ReportHandDataFilter.IsRegularTable = false);
            }

            if (handFilter.IsLimit)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.IsLimit, (x) => x.ReportHandDataFilter.IsLimit = false);
            }

            if (handFilter.IsPotLimit)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.IsPotLimit, (x) => x.ReportHandDataFilter.IsPotLimit = false);
            }

            if (handFilter.IsNoLimit)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.IsNoLimit, (x) => x.ReportHandDataFilter.IsNoLimit = false);
            }

            if (handFilter.IsHoldem)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.IsHoldem, (x) => x.ReportHandDataFilter.IsHoldem = false);
            }

            if (handFilter.IsOmaha)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.IsOmaha, (x) => x.ReportHandDataFilter.IsOmaha = false);
            }

            // Rebuys are checked on the whole filter, through IsRebuysRangeDefault, not on the
            // hand filter.
            if (filter.IsRebuysRangeDefault == false)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.Rebuys + ": " + filter.RebuysRange.ToStringRounded(), (x) => x.RebuysRange = defFilter.RebuysRange);
            }

            if (handFilter.WentToShowdown != null)
            {
                // A non-null WentToShowdown shows its value in the label; clearing sets it back to
                // null.
                yield return new ReportFilterCellViewModel(Properties.Poker.WentToShowdown + ": " + handFilter.WentToShowdown.Value, (x) => x.ReportHandDataFilter.WentToShowdown = null);
            }

            if (handFilter.SomeonePostedBlindsOutOfQueue)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.BlindPostersOutOfQueue, (x) => x.ReportHandDataFilter.SomeonePostedBlindsOutOfQueue = false);
            }

            if (handFilter.WonHand)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.WonHand, (x) => x.ReportHandDataFilter.WonHand = false);
            }

            if (handFilter.IsInPositionFlop)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.IsInPositionFlop, (x) => x.ReportHandDataFilter.IsInPositionFlop = false);
            }

            if (handFilter.IsOutOfPositionFlop)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.IsOutOfPositionOnFlop, (x) => x.ReportHandDataFilter.IsOutOfPositionFlop = false);
            }

            // Position sets are compared with the default by !=, and the label comes from
            // GetDescription.
            if (handFilter.PlayerPositions != defHandFilter.PlayerPositions)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.Positions + ": " + handFilter.PlayerPositions.GetDescription(), (x) => x.ReportHandDataFilter.PlayerPositions = defHandFilter.PlayerPositions);
            }

            if (handFilter.PositionsOfFirstRaiser != defHandFilter.PositionsOfFirstRaiser)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.FirstRaiserPositionLower + ": " + handFilter.PositionsOfFirstRaiser.GetDescription(), (x) => x.ReportHandDataFilter.PositionsOfFirstRaiser = defHandFilter.PositionsOfFirstRaiser);
            }

            // A null or empty preflop range gives no cell. The label is the range string cut by
            // CutOverflow(50).
            if (handFilter.PreflopRange != null && handFilter.PreflopRange.IsEmpty == false)
            {
                yield return new ReportFilterCellViewModel(handFilter.PreflopRange.ToRangeString().CutOverflow(50), (x) => x.ReportHandDataFilter.PreflopRange = null);
            }

            // Action cells are produced by the edit model's ActionFilter from the given filter's
            // ActionFilter, so this step reads ReportFilter and needs it to be non-null.
            foreach (var cell in ReportFilter.ReportHandDataFilter.ActionFilter.ToFilterCells(handFilter.ActionFilter))
            {
                yield return cell;
            }

            // The tournament criteria follow the same pattern, compared against the default
            // TournamentInfoFilter.
            if (trnyFilter.BuyIn.Overlaps(defTrnyFilter.BuyIn) == false)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.BuyIn + ": " + trnyFilter.BuyIn.ToStringRounded(), (x) => x.TournamentInfoFilter.BuyIn = defTrnyFilter.BuyIn);
            }

            if (trnyFilter.Room != defTrnyFilter.Room)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.Room + ": " + trnyFilter.Room.Value.FullName(), (x) => x.TournamentInfoFilter.Room = defTrnyFilter.Room);
            }

            if (trnyFilter.InitialStacksizeInBb.Overlaps(defTrnyFilter.InitialStacksizeInBb) == false)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.InitialTrnyStacksizeInBb + ": " + trnyFilter.InitialStacksizeInBb.ToStringRounded(), (x) => x.TournamentInfoFilter.InitialStacksizeInBb = defTrnyFilter.InitialStacksizeInBb);
            }

            if (trnyFilter.TotalPlayers.Overlaps(defTrnyFilter.TotalPlayers) == false)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.TotalPlayerInTrny + ": " + trnyFilter.TotalPlayers.ToStringRounded(), (x) => x.TournamentInfoFilter.TotalPlayers = defTrnyFilter.TotalPlayers);
            }

            if (trnyFilter.TableSize.Overlaps(defTrnyFilter.TableSize) == false)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.TableSize + ": " + trnyFilter.TableSize.ToStringRounded(), (x) => x.TournamentInfoFilter.TableSize = defTrnyFilter.TableSize);
            }

            if (trnyFilter.HasBounty)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.HasBounty, (x) => x.TournamentInfoFilter.HasBounty = false);
            }
        }

        /// <summary>
        /// Compares a candidate with the applied snapshot, treating null like "hits all hands".
        /// Both null gives false. Only the candidate null gives true only if the snapshot restricts
        /// hands. Only the snapshot null gives true only if the candidate restricts hands.
        /// Otherwise the result is !Equals.
        /// </summary>
        private bool HasCustomFilterChanged(ReportFilter filter)
        {
            if (filter == null && _appliedFilter == null)
            {
                return false;
            }

            if (filter is null && _appliedFilter != null)
            {
                return !_appliedFilter.HitsAllHands();
            }

            if (_appliedFilter is null && filter != null)
            {
                if (filter.HitsAllHands() is true)
                    return false;

                return true;
            }
            
            return !filter.Equals(_appliedFilter);
        }

        
        private void HandleFilterFileChanged(ReportFilterFileInfo fileInfo)
        {
            // Only a change to the currently active file, matched by reference, can reload the
            // filter.
            if (fileInfo != null && fileInfo == ActiveFileFilter)
            {
                HandleSelectedCustomFilter();
            }
        }
    }
}
