/*
 * Shows cash or tournament sessions for a chosen player or alias, and keeps that choice, the date
 * range and the cash/tournament mode saved in ConfigSessions. Picking a player or alias saves the
 * pick, then InitData fetches PlayerStatisticsData and gives it with the provider to both session
 * view models. It then loads only the one SelectedSessions points to. Both view models have
 * IsLoaded cleared, so the other one loads later, the first time Load runs after a mode switch.
 */
using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

using System.Linq;

namespace ZenreVex.DataView
{
    public partial class SessionsWindowViewModel: ObservableObject, IPlayerDialogObserver, IDisposable
    {
        private PlayersRepository mRepository;
        private ReportDateRangeViewModel dateRangeVm;
        private CashSessionsViewModel cashSessions;
        private TournamentSessionsViewModel tournamentSessions;
        private PlayerDialogViewModel playerDialogVm;
        private NavigationMenuViewModel navigationMenu;
        private bool isLoading;
        private bool isTourneysMode;

        public ReportDateRangeViewModel DateRange
        {
            get { return dateRangeVm; }
            set { dateRangeVm = value; RaisePropertyChanged("DateRange"); }
        }

        public CashSessionsViewModel CashSessions
        {
            get { return cashSessions; }
            set { cashSessions = value; RaisePropertyChanged("CashSessions"); }
        }

        public TournamentSessionsViewModel TournamentSessions
        {
            get { return tournamentSessions; }
            set { tournamentSessions = value; RaisePropertyChanged("TournamentSessions"); }
        }

        public PlayerDialogViewModel PlayerDialog { get { return playerDialogVm; } set { playerDialogVm = value; RaisePropertyChanged("PlayerDialog"); } }

        public NavigationMenuViewModel NavigationMenu
        {
            get { return navigationMenu; }
            set { navigationMenu = value; RaisePropertyChanged("NavigationMenu"); }
        }


        public bool IsLoading
        {
            get { return isLoading; }
            set { isLoading = value; RaisePropertyChanged("IsLoading"); }
        }

        public bool IsTourneysMode
        {
            get { return isTourneysMode; }
            set
            {
                // The equality guard stops an unchanged value from triggering another load and
                // config save.
                if(IsTourneysMode != value)
                {
                    isTourneysMode = value;
                    RaisePropertyChanged("IsTourneysMode");
                    Load();
                }
            }
        }

        public ISessionsViewModel SelectedSessions
        {
            get { return IsTourneysMode ? (ISessionsViewModel)TournamentSessions : CashSessions; }
        }

        /// <summary>
        /// Being async void, callers return before the fetch finishes and cannot observe its
        /// failure.
        /// </summary>
        private async void InitData(IPlayersProvider playersProvider)
        {
            // IsLoading covers only the statistics fetch, not the session load that follows.
            IsLoading = true;
            PlayerStatisticsData psd = await AliasHelper.GetPlayersPsdAsync(playersProvider.GetPlayers().ToList());
            IsLoading = false;
            // A null result leaves both session view models and the current mode as they were.
            if(psd != null)
            {
                CashSessions.Psd = psd;
                // Clearing IsLoaded on both makes the unselected view reload with the new data
                // when the user switches to it.
                CashSessions.IsLoaded = false;
                TournamentSessions.IsLoaded = false;
                TournamentSessions.Psd = psd;
                CashSessions.Players = playersProvider;
                TournamentSessions.Players = playersProvider;

                // For example, a player with tournament data but no cash data switches to
                // tournaments. Setting the property runs its setter, which also calls Load and
                // saves the mode.
                if (!psd.HasCashDatas() && psd.HasTourneyDatas())
                    IsTourneysMode = true;
                
                await SelectedSessions.Load();
            }
        }

        private async void SetDateRange(ReportDateRange dateRange)
        {
            ConfigSessions.I.DateRange = dateRange;
            ConfigSessions.I.Save();

            // Both are marked stale, but only the visible one reloads now; the other reloads on
            // its next switch.
            CashSessions.IsLoaded = false;

            TournamentSessions.IsLoaded = false;
            CashSessions.ReportDateRange = dateRange;
            TournamentSessions.ReportDateRange = dateRange;

            await SelectedSessions.Load();
        }
        

        private async void Load()
        {
            // Skips reloading a view that already holds current data, yet still saves the mode.
            if (!SelectedSessions.IsLoaded)
                await SelectedSessions.Load();

            ConfigSessions.I.IsTourniesSessionsSelected = IsTourneysMode;
            ConfigSessions.I.Save();
        }

        public void OnPlayerAliasSelected(PlayerAlias alias)
        {
            // Alias and player selections exclude each other in config: choosing an alias clears
            // the player, and choosing a player zeroes the alias id.
            ConfigSessions.I.LastSelectedPlayer = null;
            ConfigSessions.I.LastSelectedAliasId = alias.Id;
            ConfigSessions.I.Save();
            InitData(alias);
        }

        public void OnPlayerSelected(NicknameRoom player)
        {
            ConfigSessions.I.LastSelectedPlayer = player;
            ConfigSessions.I.LastSelectedAliasId = 0;
            ConfigSessions.I.Save();
            InitData(player);
        }

        public void Dispose()
        {
            // Null checks let disposal run even if a session view model was never assigned.
            if (cashSessions != null)
                cashSessions.Dispose();

            if (tournamentSessions != null)
                tournamentSessions.Dispose();
        }
    }
}
