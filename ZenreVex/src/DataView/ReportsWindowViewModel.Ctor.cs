/*
 * Builds the Reports window's model: it takes repositories from Workflow, restores the filter
 * state from ConfigReports with itself as that state's observer, and creates cash and tournament
 * "Results" and "Positions" reports that all share the filter state. The first report of each list
 * starts selected, and the saved cash or tournament flag picks which one is shown. Filter state
 * changes are saved back to ConfigReports and, when the filter itself changed, lead to a report
 * rebuild.
 */
using System.Collections.ObjectModel;
using Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataView.Reports;
using ZenreVex.Import;

namespace ZenreVex.DataView
{
    public partial class ReportsWindowViewModel : IReportFiltersStateChangedObserver
    {
        /// <summary>
        /// Cash and tournament reports (results by game type, by position) over the filter restored
        /// from ConfigReports; a hand auto-imported for the selected players asks for a refresh.
        /// </summary>
        public ReportsWindowViewModel()
        {
            _tournamentInfoRepo = Workflow.GetOrThrow<TournamentInfoRepository>();
            _playersRepo = Workflow.Get<PlayersRepository>();
            _isCashReportsSelected = ConfigReports.I.IsCashReportsSelected;
            // This object is passed in as observer before CashReports exists, so a callback during
            // this call passes the CashReports null check below and only saves the state.
            ReportFilterState = new ReportFilterStateViewModel(this, new ReportFilterSaveLoad(), ConfigReports.I.FiltersState);
            CashReports = new ObservableCollection<ReportViewModel>
            {
                new ReportViewModel("Results", false, new ResultsReportPolicy(), new ResultsReportSorter(), ReportFilterState),
                new ReportViewModel("Positions", false, new PositionsReportPolicy(), new PositionsReportSorter(), ReportFilterState)
            };
            TournamentReports = new ObservableCollection<ReportViewModel>
            {
                new ReportViewModel("Results", true, new ResultsReportPolicy(), new ResultsReportSorter(), ReportFilterState),
                new ReportViewModel("Positions", true, new PositionsReportPolicy(), new PositionsReportSorter(), ReportFilterState)
            };
            _selectedCashReport = CashReports[0];
            _selectedTournamentReport = TournamentReports[0];
            // A saved IsCashReportsSelected of true shows cash Results; false shows tournament
            // Results.
            _selectedReport = _isCashReportsSelected ? _selectedCashReport : _selectedTournamentReport;
            PlayerDialog = new PlayerDialogViewModel(this);
            RefreshCommand = new RelayCommand<object>(refreshRequired, x => isRefreshRequired());
            // With no EventAggregator there is no subscription, so imported hands never trigger a
            // refresh.
            Workflow.EventAggregator?.GetEvent<HandAutoImported>().Subscribe(hand =>
            {
                // Hands imported before any player is selected are ignored.
                if (PlayerDialog.SelectedPlayersProvider != null)
                    onHandAdded(hand);
            });
        }

        public ReportFilterStateViewModel ReportFilterState { get; }

        /// <summary>Builds the reports for the player or alias last shown.</summary>
        public void SelectLastPlayer() => PlayerDialog.SelectLast(ConfigReports.I.LastSelectedPlayer, ConfigReports.I.LastSelectedAliasId);

        /// <summary>Saves the filter state; a changed filter makes every report stale and rebuilds the shown one.</summary>
        public void OnReportFiltersStateChanged(ReportFiltersStateInfo state, bool isFilterChanged)
        {
            // The state is saved on every call, even when only the file list changed and the
            // filter is unchanged.
            ConfigReports.I.FiltersState = state;
            ConfigReports.I.Save();
            if (!isFilterChanged || CashReports == null)
                return;

            // Each report is marked stale, but only the selected one is rebuilt now.
            foreach (var report in AllReports)
                report.IsUpdated = false;
            SelectedReport?.Update();
        }
    }
}
