/*
 * Holds the state of a window that shows cash and tournament reports for the players picked in a
 * player dialog. When the selection changes, statistics are loaded asynchronously and handed to
 * every report, and all reports are marked stale; only the selected report is then recomputed
 * right away. Switching between the cash and tournament lists moves SelectedReport to that list's
 * remembered pick. The SelectedReport setter cancels the previous report if it was unfinished and
 * starts updating the new one. The list choice and the last chosen player or alias are saved in
 * ConfigReports, and hands that involve selected players set IsRefreshRequired.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
    public partial class ReportsWindowViewModel : ObservableObject, IPlayerDialogObserver
    {
        private TournamentInfoRepository _tournamentInfoRepo;
        private PlayersRepository _playersRepo;
        private PlayerDialogViewModel _playerDialog;
        private bool _isRefreshRequired;
        private ObservableCollection<ReportViewModel> _cashReports;
        private ReportViewModel _selectedCashReport;
        private ReportViewModel _selectedTournamentReport;
        private ObservableCollection<ReportViewModel> _tournamentReports;
        private bool _isCashReportsSelected;
        private ReportViewModel _selectedReport;
        private bool _isLoading;
        private PlayerReportData _psd;

        public PlayerDialogViewModel PlayerDialog
        {
            get => _playerDialog;
            set => _playerDialog = value;
        }

        /// <summary>
        /// Union drops duplicates, so a report held in both lists is visited once. Both collections
        /// must be non-null, or enumeration throws.
        /// </summary>
        private IEnumerable<ReportViewModel> AllReports => CashReports.Union(TournamentReports);

        public bool IsRefreshRequired
        {
            get => _isRefreshRequired;
            set
            {
                _isRefreshRequired = value; 
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<ReportViewModel> CashReports
        {
            get => _cashReports;
            set
            {
                _cashReports = value;
                RaisePropertyChanged();
            }
        }

        public ReportViewModel SelectedCashReport
        {
            get => _selectedCashReport;
            set
            {
                _selectedCashReport = value;
                // This only takes effect while the cash list is active. A pick in the hidden list
                // is just remembered until IsCashReportsSelected switches to it.
                if (SelectedReport != value && IsCashReportsSelected)
                    SelectedReport = value;

                RaisePropertyChanged();
            }
        }

        public ReportViewModel SelectedTournamentReport
        {
            get => _selectedTournamentReport;
            set
            {
                _selectedTournamentReport = value;
                // The mirror of the cash setter: the pick is forwarded only while the tournament
                // list is active.
                if (SelectedReport != value && !IsCashReportsSelected)
                    SelectedReport = value;

                RaisePropertyChanged();
            }
        }

        public ObservableCollection<ReportViewModel> TournamentReports
        {
            get => _tournamentReports;
            set
            {
                _tournamentReports = value;
                RaisePropertyChanged();
            }
        }

        public bool IsCashReportsSelected
        {
            get => _isCashReportsSelected;
            set
            {
                // Returning early avoids re-saving the config and reselecting a report when
                // nothing changed.
                if (_isCashReportsSelected == value)
                    return;

                _isCashReportsSelected = value;
                RaisePropertyChanged();
                // For example, switching to tournaments sets SelectedReport to
                // SelectedTournamentReport, which cancels the cash report if it is still updating.
                SelectedReport = value ? SelectedCashReport : SelectedTournamentReport;

                if (ConfigReports.I.IsCashReportsSelected != value)
                {
                    ConfigReports.I.IsCashReportsSelected = value;
                    ConfigReports.I.Save();
                }
            }
        }

        public ReportViewModel SelectedReport
        {
            get => _selectedReport;
            set
            {
                // Bindings are still notified on a repeated set, but no update or cancel happens.
                if (_selectedReport == value)
                {
                    RaisePropertyChanged();
                    return;
                }

                // This has to run before the field is overwritten, because it needs the previous
                // report in order to cancel it.
                UpdateReports(_selectedReport, value);
                _selectedReport = value;

                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A new menu instance is built on every read.
        /// </summary>
        public NavigationMenuViewModel NavigationMenu => new NavigationMenuViewModel(Properties.Common.Reports);

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                RaisePropertyChanged();
            }
        }

        public PlayerReportData PlayerReportData
        {
            get => _psd;
            set => _psd = value;
        }

        public ICommand RefreshCommand { get; set; }

        private void onRefresh()
        {
            // The flag is cleared even when no player provider exists, so the refresh state resets
            // either way.
            IsRefreshRequired = false;

            if (PlayerDialog.SelectedPlayersProvider == null)
                return;

            OnSelectedPlayersChanged(PlayerDialog.SelectedPlayersProvider.GetPlayers());
        }

        private static void UpdateReports(ReportViewModel oldReport, ReportViewModel newReport)
        {
            if (oldReport != null)
            {
                // Only reports that have not finished are cancelled; completed results are kept.
                if (!oldReport.IsUpdated)
                    oldReport.CancelUpdating();
            }

            // Reports already updated are skipped. That is why OnSelectedPlayersChanged clears
            // IsUpdated first, to force a recompute.
            if (newReport != null && !newReport.IsUpdated)
                newReport.Update();
        }

        public async void OnSelectedPlayersChanged(IEnumerable<NicknameRoom> players)
        {
            //just update database if it's loading to db
            if (Loading.IsLoadingState)
                await Loading.WaitUntilLoadingCompleteAsync();

            //load from db
            if (_tournamentInfoRepo.IsLoading)
                await _tournamentInfoRepo.WaitUntilLoadedAsync();

            // IsLoading wraps only the statistics fetch and the handing of data to the reports,
            // after both waits have ended.
            IsLoading = true;

            PlayerStatisticsData psd = 
                await AliasHelper.GetPlayersPsdAsync(players.ToList());

            // A null result leaves the list choice as it is, but null is still assigned to every
            // report below.
            if (psd != null)
            {
                //if selected players has no cash, move to tournaments
                if(!psd.HasCashDatas() && psd.HasTourneyDatas())
                    IsCashReportsSelected = false;
            }

            // Every report gets the new data and is flagged stale, so the other reports recompute
            // only when they are next selected.
            foreach (ReportViewModel report in AllReports)
            {
                report.IsUpdated = false;
                report.Psd = psd;
            }

            IsLoading = false;

            // Only the visible report is recomputed now; a null selection skips this.
            SelectedReport?.Update();
        }

        public void OnPlayerAliasSelected(PlayerAlias alias)
        {
            // The player is cleared so that only the alias is remembered as the last choice.
            ConfigReports.I.LastSelectedPlayer = null;
            ConfigReports.I.LastSelectedAliasId = alias.Id;
            ConfigReports.I.Save();

            OnSelectedPlayersChanged(alias.GetPlayers());
        }

        public void OnPlayerSelected(NicknameRoom player)
        {
            ConfigReports.I.LastSelectedPlayer = player;
            // The alias id is reset so that only this single player is remembered.
            ConfigReports.I.LastSelectedAliasId = 0;
            ConfigReports.I.Save();

            OnSelectedPlayersChanged(player.GetPlayers());
        }

        private void onHandAdded(Hand obj)
        {
            // A hand counts if any selected player is in the same room and appears in the hand
            // under the same nickname.
            if(PlayerDialog.SelectedPlayersProvider.GetPlayers().Any(x=>x.Room == obj.Room && obj.FindPlayer(x.Nickname)!=null))
                IsRefreshRequired = true;
        }

        private void refreshRequired(object obj)
        {          
            // onRefresh is routed through DispatcherHelper at Normal priority rather than being
            // called directly.
            DispatcherHelper.InvokeIfNotSTA(onRefresh, System.Windows.Threading.DispatcherPriority.Normal);
        }

        private bool isRefreshRequired()
        {                        
            // True once a matching hand has arrived since the last refresh.
            return IsRefreshRequired;
        }
    }
}
