/*
 * Backs a players list screen: it builds one row per player alias and per single player from the
 * players and base-stats repositories, keeps the rows filtered by the saved cash or tournament
 * filter, and serves a separate search result list. Filter changes, mode switches, alias changes
 * and import events all lead to ReRenderFilteredPlayens. That method builds rows on a worker task,
 * runs one call at a time behind a one-slot semaphore, and publishes the result as a new
 * ListCollectionView. Filter changes and mode switches made through the commands are written to
 * ConfigPlayersList.I and saved at once. The _isProcessingStatiscsCleared flag and a per-rebuild
 * cancellation token let ClearPlayers stop and discard a rebuild in progress.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Database.Repositories.Players;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Model.Actions;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    public class PlayersListViewModel : ObservableObject, ISearchBoxObserver
    {
        #region Public properties

        #region FilteredPlayers
        /// <summary>
        /// Replaced by each rebuild while it holds the semaphore, so the worker loop and the later
        /// publish check read the source of their own run. ClearPlayers cancels whichever run is
        /// current.
        /// </summary>
        CancellationTokenSource _searchingTaskMainTokenSource;

        private ObservableCollection<PlayerInListViewModel> _filteredPlayers;
        /// <summary>
        /// Raises no change notification. Bindings see new rows only through FilteredPlayersView,
        /// which is replaced right after this is set.
        /// </summary>
        public ObservableCollection<PlayerInListViewModel> FilteredPlayers
        {
            get { return _filteredPlayers; }
            set
            {
                _filteredPlayers = value;
            }
        }

        /// <summary>
        /// Rebuilt from FilteredPlayers on every published rebuild, or from an empty list when the
        /// repository reports no players. It is null after ClearPlayers.
        /// </summary>
        ListCollectionView _filteredPlayersView;
        public ListCollectionView FilteredPlayersView
        {
            get { return _filteredPlayersView; }
            set
            {
                _filteredPlayersView = value;
                RaisePropertyChanged(nameof(FilteredPlayersView));
            }
        }

        private ObservableCollection<PlayerInListViewModel> _foundPlayers;
        /// <summary>
        /// Holds search results. Like FilteredPlayers it raises nothing, so the UI picks up a new
        /// search only through FoundPlayersView.
        /// </summary>
        public ObservableCollection<PlayerInListViewModel> FoundPlayers
        {
            get { return _foundPlayers; }
            set
            {
                _foundPlayers = value;
            }
        }

        ListCollectionView _foundPlayersView;
        public ListCollectionView FoundPlayersView
        {
            get { return _foundPlayersView; }
            set
            {
                _foundPlayersView = value;
                RaisePropertyChanged(nameof(FoundPlayersView));
            }
        }

        #endregion

        #region SearchBox
        SearchBoxViewModel _searchBox;
        public SearchBoxViewModel SearchBox
        {
            get { return _searchBox; }
            set
            {
                _searchBox = value;
                RaisePropertyChanged(nameof(SearchBox));
            }
        }
        #endregion

        #region PlayersCount
        int _playersCount = 0;
        /// <summary>
        /// Holds the repository's total player count at the last published rebuild, not the number
        /// of filtered rows. It drives HasPlayers and the under-20 auto rebuild in OnHandProcessed.
        /// </summary>
        public int PlayersCount
        {
            get { return _playersCount; }
            set
            {
                _playersCount = value;
                HasPlayers = _playersCount > 0;
                RaisePropertyChanged(nameof(PlayersCount));
            }
        }
        #endregion

        #region HasPlayers
        bool _hasPlayers;
        public bool HasPlayers
        {
            get { return _hasPlayers; }
            set
            {
                _hasPlayers = value;
                RaisePropertyChanged(nameof(HasPlayers));
            }
        }
        #endregion

        #region IsSearching
        bool _isSearching;
        public bool IsSearching
        {
            get
            {
                return _isSearching;
            }
            set
            {
                _isSearching = value;
                RaisePropertyChanged(nameof(IsSearching));
            }
        }
        #endregion

        #region IsUpdatingPlayers
        bool _isUpdatingPlayers;
        /// <summary>
        /// True while a rebuild or search is building rows. The alias handlers check it and, while
        /// it is set, only set IsRefreshRequired instead of rebuilding.
        /// </summary>
        public bool IsUpdatingPlayers
        {
            get
            {
                return _isUpdatingPlayers;
            }
            set
            {
                _isUpdatingPlayers = value;
                RaisePropertyChanged(nameof(IsUpdatingPlayers));
            }
        }
        #endregion

        #region IsRefreshRequired
        bool _isRefreshRequired;
        /// <summary>
        /// Set when new data may not be shown yet. It is cleared by RefreshExecute or by any
        /// handler that rebuilds the list.
        /// </summary>
        public bool IsRefreshRequired
        {
            get
            {
                return _isRefreshRequired;
            }
            set
            {
                _isRefreshRequired = value;
                RaisePropertyChanged(nameof(IsRefreshRequired));
            }
        }
        #endregion

        #region CashFilter
        PlayersCashFilterViewModel _cashFilter;
        public PlayersCashFilterViewModel CashFilter
        {
            get
            {
                return _cashFilter;
            }
            set
            {
                _cashFilter = value;
                RaisePropertyChanged(nameof(CashFilter));
            }
        }
        #endregion

        #region TourneysFilter
        PlayersTournamentsFilterViewModel _tournamentsFiter;
        public PlayersTournamentsFilterViewModel TournamentsFiter
        {
            get
            {
                return _tournamentsFiter;
            }
            set
            {
                _tournamentsFiter = value;
                RaisePropertyChanged(nameof(TournamentsFiter));
            }
        }
        #endregion

        #region IsInCashMode
        bool _isInCashMode;
        /// <summary>
        /// Switching mode also switches the sort column to the matching hand count path, so the
        /// view sorts by cash or by tournament hands.
        /// </summary>
        public bool IsInCashMode
        {
            get { return _isInCashMode; }
            set
            {
                _isInCashMode = value;
                RaisePropertyChanged(nameof(IsInCashMode));

                SortingColumnId = value ? "HandsData.WinningsSummary.CashWinData.HandsCount" : "HandsData.WinningsSummary.TournamentsWinData.HandsCount";
            }
        }
        #endregion

        #region SortingColumnId
        string _sortingColumnId;
        public string SortingColumnId
        {
            get
            {
                return _sortingColumnId;
            }
            set
            {
                _sortingColumnId = value;

                DispatcherHelper.InvokeIfNotSTA(() =>
                {
                    RaisePropertyChanged(nameof(SortingColumnId));
                });
            }
        }
        #endregion

        #region IsExpanded
        bool _isExpanded;
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                // The config is written and saved only on a real change, but the notification is
                // raised every time.
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    ConfigPlayersList.I.IsExpanded = value;
                    ConfigPlayersList.I.Save();
                }

                RaisePropertyChanged(nameof(IsExpanded));
            }
        }
        #endregion

        #region ToSortInUIThread
        bool _toSortInUIThread;
        /// <summary>
        /// Toggled by sorted rebuilds: it is set false before the new view is assigned and true
        /// after it, so observers see a change around each sorted view.
        /// </summary>
        public bool ToSortInUIThread
        {
            get
            {
                return _toSortInUIThread;
            }
            set
            {
                _toSortInUIThread = value;

                RaisePropertyChanged(nameof(ToSortInUIThread));
            }
        }
        #endregion

        #region Commands

        ICommand _openPlayersPopupCommand;
        public ICommand OpenPlayersPopupCommand
        {
            get { return _openPlayersPopupCommand; }
            set
            {
                _openPlayersPopupCommand = value;
            }
        }

        ICommand _refreshCommand;
        public ICommand RefreshCommand
        {
            get { return _refreshCommand; }
            set
            {
                _refreshCommand = value;
            }
        }

        /// <summary>
        /// A new RelayCommand is built on every get. It can run only while in tournament mode.
        /// </summary>
        public ICommand SwitchToCashModeCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                {
                    IsInCashMode = true;

                    // saves the value and invokes recount for filtered players
                    // only if filter is changed.
                    ConfigPlayersList.I.IsCashSelected = true;
                    ConfigPlayersList.I.Save();

                    // A non-default filter in either mode triggers a rebuild. For example, with
                    // only a tournament filter set, switching to cash rebuilds with no predicate
                    // and shows every player again.
                    if (!ConfigPlayersList.I.PlayersTournamentsFilter.IsDefault()|| ! ConfigPlayersList.I.PlayersCashFilter.IsDefault())
                        ReRenderFilteredPlayens(GetPlayerFitlerFunc(), true);
                },
                    () => !IsInCashMode
                    );
            }
        }

        public RelayCommand<PlayerInListViewModel> OpenMainPopupCommand
        {
            get { return new RelayCommand<PlayerInListViewModel>(OpenMainPopupExecute); }
        }

        public ICommand SwitchToTrnyModeCommand
        {
            get
            {
                // Mirror of SwitchToCashModeCommand, runnable only in cash mode.
                return new RelayCommand(SwitchToTrnyModeExecute, () => IsInCashMode);
            }
        }

        void SwitchToTrnyModeExecute()
        {
            IsInCashMode = false;

            // saves the value and invokes recount for filtered players
            // only if filter is changed.
            ConfigPlayersList.I.IsCashSelected = false;
            ConfigPlayersList.I.Save();

            if (!ConfigPlayersList.I.PlayersTournamentsFilter.IsDefault()
                || !ConfigPlayersList.I.PlayersCashFilter.IsDefault())
                ReRenderFilteredPlayens(GetPlayerFitlerFunc(), true);
        }

        /// <summary>
        /// Clears the search text and rebuilds with the current mode's filter, without sorting, so
        /// ToSortInUIThread is not touched. IsRefreshRequired may be cleared before the rebuild
        /// ends, because ReRenderFilteredPlayens is async void and can return at its first await.
        /// </summary>
        public async void RefreshExecute()
        {
            IsSearching = false;
            SearchBox.SearchedText = null;

            ReRenderFilteredPlayens(GetPlayerFitlerFunc());

            IsRefreshRequired = false;
        }

        async void OpenMainPopupExecute(PlayerInListViewModel player)
        {
            ((Session)LogSessions.UserActions).LogMessage("User opens main popup from players' list \"{0}\", {1}",
                player.PlayerAliasKey.SinglePlayer.Nickname, player.PlayerAliasKey.SinglePlayer.Room);

            // An alias row whose alias id is no longer valid opens nothing.
            if (player.PlayerAliasKey.IsAlias && !MultyEntityExtensions.IsValidEntityId<PlayerAlias>(player.PlayerAliasKey.AliasId))
                return;

            // The statistics are loaded off the UI thread. Missing data opens nothing.
            PlayerStatisticsData psd = await Task<PlayerStatisticsData>.Factory.StartNew(() => PsdCacheHelper.GetPsd(player.PlayerAliasKey));
            if (psd == null)
                return;

            // The game type is asked for with !IsInCashMode first, and with IsInCashMode only when
            // that returns null.
            GameTypeOption gameType = psd.GetMajorGameType(!IsInCashMode) ?? psd.GetMajorGameType(IsInCashMode);

            var context = new StatisticsViewContext
            {
                IsOpenedFromPlayersList = true
            };
            // Preflop charts are restricted unless the license subscription reports IsSymmetric. A
            // missing license answer or missing subscription info also counts as restricted.
            context.IsPreflopChartsRestricted = !(LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor)?.IsSymmetric ?? false);

            StatisticsPopupService.ShowMainPopup(player.PlayerAliasKey, gameType, context, (Hand)null, psd, false);
        }
        #endregion

        #endregion

        #region Private properties

        private PlayersRepository _playersRepository;
        private PlayersBaseStatsRepository _statsRepository;
        private PlayerNotesProvider _notesProvider;
        Common.Repository<PlayerAlias> _playerAliasesRepository;

        /// <summary>
        /// One slot, so only one ReRenderFilteredPlayens run builds and publishes at a time. Later
        /// calls wait their turn in WaitAsync.
        /// </summary>
        SemaphoreSlim _cancelationSemaphore = new SemaphoreSlim(1);
        public static int MaxPlayersToShow = 200;

        /// <summary>
        /// Set by ClearPlayers for the duration of the clear. Rebuilds check it on entry, after
        /// taking the semaphore and before publishing, and skip or discard their work while it is
        /// set.
        /// </summary>
        public bool _isProcessingStatiscsCleared = false;

        #endregion

        /// <summary>
        /// Filters from the settings (the widest when none is saved), the search box, and the
        /// rebuilds on import and alias changes; the list is filled at once when the players are loaded.
        /// </summary>
        public PlayersListViewModel()
        {
            _playersRepository = Workflow.Get<PlayersRepository>();
            _statsRepository = Workflow.Get<PlayersBaseStatsRepository>();
            _notesProvider = Workflow.Get<PlayerNotesProvider>();
            _playerAliasesRepository = Workflow.Get<Common.Repository<PlayerAlias>>();

            // A missing saved filter is replaced by the default and written back into the config
            // object, so later code calls IsDefault on both without null checks.
            ConfigPlayersList.I.PlayersCashFilter = ConfigPlayersList.I.PlayersCashFilter ?? PlayersCashFilterViewModel.CreateDefault();
            ConfigPlayersList.I.PlayersTournamentsFilter = ConfigPlayersList.I.PlayersTournamentsFilter ?? PlayersTournamentsFilterViewModel.CreateDefault();
            // Each filter view model gets a callback that runs OnCashFilterChanged or
            // OnTournamentsFilterChanged through DispatcherHelper.Invoke.
            CashFilter = new PlayersCashFilterViewModel(ConfigPlayersList.I.PlayersCashFilter, OnCashSelectionChanged);
            TournamentsFiter = new PlayersTournamentsFilterViewModel(ConfigPlayersList.I.PlayersTournamentsFilter, OnTournamentsSelectionChanged);
            SearchBox = new SearchBoxViewModel(this);
            RefreshCommand = new RelayCommand(RefreshExecute);
            OpenPlayersPopupCommand = OpenMainPopupCommand;
            // Set on the field, not the property, so construction does not save the config again.
            _isExpanded = ConfigPlayersList.I.IsExpanded;

            // A manual import finishing triggers a full rebuild, each auto-imported hand may
            // trigger one, and alias create, save and delete either rebuild or flag a refresh.
            var events = Workflow.EventAggregator;
            events.GetEvent<Import.ManualImportStopped>().Subscribe(OnFullHistoryLoadFinished);
            events.GetEvent<Import.HandAutoImported>().Subscribe(OnHandProcessed);
            events.GetEvent<MultiEntityCreated<PlayerAlias>>().Subscribe(OnAliasAdded);
            events.GetEvent<MultiEntitySaved<PlayerAlias>>().Subscribe(OnAliasChanged);
            events.GetEvent<MultiEntityDeleted<PlayerAlias>>().Subscribe(OnAliasRemoved);

            // Not loaded yet: the Refresh button fills the list once they are.
            if (_playersRepository.IsLoaded && _statsRepository.IsLoaded)
                OnFullHistoryLoadFinished(null);
            else
                IsRefreshRequired = true;
        }

        /// <summary>
        /// Merges the hands data and base stats of every alias member the players repository knows
        /// into one row, skipping members it does not know. Returns null when the merged hands
        /// count is zero or less, so an empty alias makes no row.
        /// </summary>
        private PlayerInListViewModel CreateAliasVM(PlayerAlias alias)
        {
            if (alias == null)
                throw new ArgumentNullException(nameof(alias));

            PlayerHandsData handsData = new PlayerHandsData
            {
                AliasId = alias.Id
            };

            BaseStats stats = new BaseStats();
            foreach (NicknameRoom nicknameRoom in alias.GetPlayers())
            {
                PlayerHandsData playersHandsData = null;

                playersHandsData = _playersRepository.GetPlayer(nicknameRoom);
                if (playersHandsData == null)
                    continue;

                handsData.Add(playersHandsData);
                stats.Add(_statsRepository.Get(nicknameRoom.Nickname, nicknameRoom.Room));
            }
            if (handsData.HandsCount <= 0)
                return null;

            return new PlayerInListViewModel(handsData, stats);
        }

        #region Filter Creators

        /// <summary>
        /// A default filter gives null rather than a predicate, and ReRenderFilteredPlayens treats
        /// null as "every row passes", skipping HitsFilter per player. The lambda reads the config
        /// at call time, so it uses whichever filter object is stored when the worker runs.
        /// </summary>
        Func<PlayerInListViewModel, bool> GetPlayerFitlerFunc()
        {
            if (IsInCashMode)
                return ConfigPlayersList.I.PlayersCashFilter.IsDefault() ? (Func<PlayerInListViewModel, bool>)null :
                            x => x.HitsFilter(ConfigPlayersList.I.PlayersCashFilter);
            else
                return ConfigPlayersList.I.PlayersTournamentsFilter.IsDefault() ? (Func<PlayerInListViewModel, bool>)null :
                            x => x.HitsFilter(ConfigPlayersList.I.PlayersTournamentsFilter);
        }

        #endregion

        /// <summary>
        /// Persists the new filter at once, but rebuilds only while tournament mode is showing and
        /// no clear is in progress. Unlike a mode switch, this rebuild is not sorted.
        /// </summary>
        void OnTournamentsFilterChanged(PlayersTournametnsFilter filter)
        {
            ((Session)LogSessions.Main).EnterMethod("PlayerListViewModel.OnTournamentsFilterChanged");

            ConfigPlayersList.I.PlayersTournamentsFilter = filter;

            ConfigPlayersList.I.Save();

            if (!IsInCashMode)
            {
                if (!_isProcessingStatiscsCleared)
                {
                    ReRenderFilteredPlayens(filter.IsDefault() ? (Func<PlayerInListViewModel, bool>)null :
                        x => x.HitsFilter(filter));
                }
            }

            ((Session)LogSessions.Main).LeaveMethod("PlayerListViewModel.OnTournamentsFilterChanged");
        }

        /// <summary>
        /// Cash counterpart of OnTournamentsFilterChanged: saves always, rebuilds only in cash mode
        /// and outside a clear.
        /// </summary>
        void OnCashFilterChanged(PlayersCashFilter filter)
        {
            ((Session)LogSessions.Main).EnterMethod("PlayerListViewModel.OnCashFilterChanged");

            ConfigPlayersList.I.PlayersCashFilter = filter;

            ConfigPlayersList.I.Save();

            if (IsInCashMode)
            {
                if (!_isProcessingStatiscsCleared)
                {
                    ReRenderFilteredPlayens(filter.IsDefault() ? (Func<PlayerInListViewModel, bool>)null :
                        x => x.HitsFilter(filter));
                }
            }

            ((Session)LogSessions.Main).LeaveMethod("PlayerListViewModel.OnCashFilterChanged");
        }

        /// <summary>
        /// Callers do not wait for this: it is async void and may return to them at its first
        /// await, so state they set afterwards can land before the new rows do.
        /// </summary>
        async void ReRenderFilteredPlayens(Func<PlayerInListViewModel, bool> filterFunc, bool toSort = false)
        {
            ((Session)LogSessions.Main).EnterMethod("PlayerListViewModel.UpdateAllPlayers");
            ((Session)LogSessions.Main).LogStackTrace("StackTrace", new StackTrace());

            // Skipped outright during a clear. The flag is checked again after the wait, since a
            // clear can start while this call is queued.
            if (!_isProcessingStatiscsCleared)
            {
                await _cancelationSemaphore.WaitAsync();

                // While either repository is not loaded the list is left as it is, but the
                // semaphore is still released below.
                if (_playersRepository.IsLoaded && _statsRepository.IsLoaded && !_isProcessingStatiscsCleared)
                {
                    IsUpdatingPlayers = true;

                    _searchingTaskMainTokenSource = new CancellationTokenSource();

                    // Rows are built and filtered on a worker task. GetAllPlayers is lazy, so the
                    // repositories are read on that worker thread.
                    var players = await Task<ObservableCollection<PlayerInListViewModel>>.Factory.StartNew(() =>
                    {
                        var collection = new List<PlayerInListViewModel>();
                        foreach (var player in GetAllPlayers())
                        {
                            // A cancel from ClearPlayers stops the loop early, and the partial
                            // result is discarded at the publish check.
                            if (_searchingTaskMainTokenSource.IsCancellationRequested)
                            {
                                break;
                            }
                            if (filterFunc == null || filterFunc(player))
                            {
                                collection.Add(player);
                            }
                        }

                        if (toSort)
                        {
                            if (IsInCashMode)
                                collection.SortBy(x => -x.HandsData.WinningsSummary.CashWinData.HandsCount);
                            else
                                collection.SortBy(x => -x.HandsData.WinningsSummary.TournamentsWinData.HandsCount);
                        }

                        return collection.ToObservableCollection();
                    });

                    // A run that was cancelled or overtaken by a clear publishes nothing, but it
                    // still resets IsUpdatingPlayers and releases the semaphore.
                    if (!_searchingTaskMainTokenSource.IsCancellationRequested && !_isProcessingStatiscsCleared)
                    {
                        FilteredPlayers = players;
                        if (toSort)
                            ToSortInUIThread = false;

                        // When the repository reports no players the view is set empty, even if
                        // alias rows were built.
                        if (_playersRepository.GetPlayersCount() > 0)
                        {
                            ((Session)LogSessions.Main).LogMessage("Setting FilteredPlayersView. Count = " + FilteredPlayers.Count);
                            FilteredPlayersView = new ListCollectionView(FilteredPlayers);
                        }
                        else
                        {
                            ((Session)LogSessions.Main).LogMessage("Setting FilteredPlayerView. Count = 0, because _playersRepository.GetPlayersCount() == 0 and FilteredPlayers.Count = " + FilteredPlayers.Count);
                            FilteredPlayersView = new ListCollectionView(new List<PlayerInListViewModel>());
                        }

                        if (toSort)
                            ToSortInUIThread = true;

                        // Takes the repository total, not the number of rows that passed the
                        // filter.
                        PlayersCount = _playersRepository.PlayersCount;
                    }

                    IsUpdatingPlayers = false;
                }

                _cancelationSemaphore.Release();
            }

            ((Session)LogSessions.Main).LeaveMethod("PlayerListViewModel.UpdateAllPlayers");
        }

        #region FilteredPlayers

        /// <summary>
        /// Alias rows come first, read from a ToList copy of the alias list so later changes to
        /// that list do not affect this loop. Then comes one row per player from the players
        /// repository.
        /// </summary>
        IEnumerable<PlayerInListViewModel> GetAllPlayers()
        {
            foreach (PlayerAlias alias in _playerAliasesRepository.ListObjects.ToList())
            {
                PlayerInListViewModel vm = CreateAliasVM(alias);
                if (vm == null)
                    continue;

                yield return vm;
            }

            foreach (PlayerInListViewModel vm in GetPlayersCollection(_playersRepository.GetAllPlayers()))
            {
                yield return vm;
            }
        }

        /// <summary>
        /// Pairs each player's hands data with its base stats, looked up by nickname and room.
        /// </summary>
        IEnumerable<PlayerInListViewModel> GetPlayersCollection(IEnumerable<PlayerHandsData> players)
        {
            return players.Select(player => new PlayerInListViewModel(player, _statsRepository.Get(player.Player.Nickname, player.Player.Room), false));
        }
        #endregion

        #region Search
        public void OnSearchStarted()
        {
            IsSearching = true;
        }

        public void OnSearchCompleted()
        {
            IsSearching = false;
        }

        /// <summary>
        /// Aliases are matched on Name and players on PlayerTitle, with int.MaxValue as the result
        /// cap. Alias rows with no hands are dropped through NotNull, and the two sets are joined
        /// with Union before a new FoundPlayersView is set.
        /// </summary>
        public async void OnSearchedTextChanged(string searchedText)
        {
            IsUpdatingPlayers = true;

            FoundPlayers = await Task<ObservableCollection<PlayerInListViewModel>>.Factory.StartNew(() =>
                SearchHelper.SearchByContain<PlayerAlias>(searchedText, _playerAliasesRepository.ListObjects.ToList(), x => x.Name, int.MaxValue)
                    .Select(x => CreateAliasVM(x))
                    .NotNull()
                    .Union(GetPlayersCollection(SearchHelper.SearchByContain<PlayerHandsData>(searchedText, _playersRepository.GetAllPlayers(), x => x.PlayerTitle, int.MaxValue)))
                    .ToObservableCollection());
            FoundPlayersView = new ListCollectionView(FoundPlayers);

            IsUpdatingPlayers = false;
        }
        #endregion

        #region EventHandlers

        /// <summary>
        /// The flag is set first, so any rebuild reached while the fields are nulled and the
        /// filters are reset skips its work. The in-flight rebuild is cancelled as well.
        /// </summary>
        void ClearPlayers()
        {
            _isProcessingStatiscsCleared = true;

            _searchingTaskMainTokenSource?.Cancel();
            FoundPlayers = null;
            FoundPlayersView = null;
            FilteredPlayers = null;
            FilteredPlayersView = null;
            IsSearching = false;

            PlayersCount = 0;
            CashFilter.ResetExecute();
            TournamentsFiter.ResetExecute();

            _isProcessingStatiscsCleared = false;
        }

        /// <summary>
        /// Runs on the dispatcher. The mode comes from the saved choice if there is one, else from
        /// CashHandsMoreThanTournaments, and then a sorted rebuild follows.
        /// </summary>
        void OnFullHistoryLoadFinished(object obj)
        {
            DispatcherHelper.Invoke(() =>
            {
                IsInCashMode = ConfigPlayersList.I.IsCashSelected.HasValue ? ConfigPlayersList.I.IsCashSelected.Value : _playersRepository.CashHandsMoreThanTournaments;
                ReRenderFilteredPlayens(GetPlayerFitlerFunc(), true);
            });
        }

        void OnNoNewPlayersToAddActionHappened(int obj)
        {
            DispatcherHelper.Invoke(() => ReRenderFilteredPlayens(GetPlayerFitlerFunc(), true));
        }

        void OnStatisticsCleared(object obj)
        {
            ClearPlayers();
        }

        /// <summary>
        /// Only a call made while the flag is clear queues the dispatcher update that sets it.
        /// </summary>
        void OnPlayerProcessed(PlayerHandsData data)
        {
            if (!IsRefreshRequired)
                DispatcherHelper.Invoke(() => IsRefreshRequired = true, DispatcherPriority.Normal);
        }

        void OnCashSelectionChanged(PlayersCashFilter filter)
        {
            DispatcherHelper.Invoke(() => OnCashFilterChanged(filter));
        }

        void OnTournamentsSelectionChanged(PlayersTournametnsFilter filter)
        {
            DispatcherHelper.Invoke(() => OnTournamentsFilterChanged(filter));
        }

        /// <summary>
        /// Auto-fills the list only when it is empty, no build is running and players were actually
        /// added. Cash mode is chosen only when cash hands strictly outnumber tournament hands; for
        /// example, 50 tournament and 50 cash hands choose tournament mode.
        /// </summary>
        void OnPlayersAdded(int count)
        {
            if (PlayersCount == 0 && !IsUpdatingPlayers && count > 0)
            {
                IsInCashMode = _playersRepository.TourneyHandsCount < _playersRepository.CashHandsCount;

                ReRenderFilteredPlayens(GetPlayerFitlerFunc(), true);

                IsRefreshRequired = false;
            }
        }

        /// <summary>
        /// While the last rebuild saw fewer than 20 players, each imported hand rebuilds the list
        /// and resets the mode from hand counts, ignoring the saved choice. Past that count, an
        /// imported hand changes nothing here.
        /// </summary>
        void OnHandProcessed(Hand hand)
        {
            if (PlayersCount < 20 && !IsUpdatingPlayers)
            {
                IsInCashMode = _playersRepository.TourneyHandsCount < _playersRepository.CashHandsCount;

                ReRenderFilteredPlayens(GetPlayerFitlerFunc(), true);

                IsRefreshRequired = false;
            }
        }

        /// <summary>
        /// Uses the same threshold as OnHandProcessed, but keeps the current mode.
        /// </summary>
        void OnTournamentSummaryProcessed(TournamentSummaryParseData summary)
        {
            if (PlayersCount < 20 && !IsUpdatingPlayers)
            {
                ReRenderFilteredPlayens(GetPlayerFitlerFunc(), true);

                IsRefreshRequired = false;
            }
        }

        /// <summary>
        /// During a running build the change is only flagged, leaving it to a later refresh.
        /// Otherwise the list is rebuilt sorted and the flag is cleared.
        /// </summary>
        void OnAliasAdded(PlayerAlias obj)
        {
            if (IsUpdatingPlayers)
            {
                IsRefreshRequired = true;
                return;
            }

            ReRenderFilteredPlayens(GetPlayerFitlerFunc(), true);
            IsRefreshRequired = false;
        }

        /// <summary>
        /// Same handling as OnAliasAdded.
        /// </summary>
        void OnAliasChanged(PlayerAlias obj)
        {
            if (IsUpdatingPlayers)
            {
                IsRefreshRequired = true;
                return;
            }

            ReRenderFilteredPlayens(GetPlayerFitlerFunc(), true);
            IsRefreshRequired = false;
        }

        /// <summary>
        /// Same handling as OnAliasAdded.
        /// </summary>
        void OnAliasRemoved(PlayerAlias obj)
        {
            if (IsUpdatingPlayers)
            {
                IsRefreshRequired = true;
                return;
            }

            ReRenderFilteredPlayens(GetPlayerFitlerFunc(), true);
            IsRefreshRequired = false;
        }

        #endregion
    }
}
