/*
 * Turns poker hand data for one table window into a HUD overlay and keeps it in step with play.
 * Hands reach HandleDynamicHand either from live messages, which HandleDynamicMsg converts through
 * a per-SideSoftware HandFromMessageManager, or from OnHandAutoImported. Each hand is filtered,
 * turned into a HudData by HudDataHelper, and then either builds the view through CreateHud or
 * refreshes it through UpdateHudForNewHand or UpdateHudForHand. Those three methods share
 * CurrentHudData, _hudViewLogical and _tableHudViewManager. View work runs on the dispatcher, and
 * the caller waits for it while still holding _lock. Showdown info, table-stats toggles and
 * profile or game-type switches feed back into the same update path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using MaterialGglDesign;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Entities;
using ZenreVex.Hud.Entities;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Gurock.SmartInspect;
using System.Windows.Threading;
using ClientServerCommon;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Owns the HUD of a single table window, identified by TableHwnd. It also acts as the observer
    /// that the profile-switch dialog calls back into.
    /// </summary>
    public class TableHudManager : ISwitchProfileDialogObserver, IDisposable
    {
        /// <summary>
        /// Serializes hand handling, auto-import, table-stats toggling and Dispose. CreateHud and
        /// the update methods run inside it when called from those paths.
        /// </summary>
        private readonly object _lock;

        private IntPtr _tableHwnd;
        private Rooms _room;
        
        /// <summary>
        /// IndexOnTable of the last non-live message handled. Live hands reset it to 0, so the next
        /// message with any non-negative index is accepted.
        /// </summary>
        private int _lastProcessedMessageIndex;
        /// <summary>
        /// Starts at -1, so the first hand with a real game number always takes the new-hand
        /// branch.
        /// </summary>
        private long _lastProcessedGameNumber = -1;

        public FrameworkElement HudView;
        public Grid RootGrid;

        private readonly IRegHelper _config;
        private readonly TableDynamicHandsFlow _dynamicHandsFlow;
        private readonly TablesPsdCache _tablesPsdCache;

        /// <summary>
        /// Set to true only when CreateHud refuses to build a HUD because the hand's stakes exceed
        /// the allowed limits.
        /// </summary>
        private bool _isLicenseExpired;
        
        private HudViewLogical _hudViewLogical;
        
        private TableHudViewManager _tableHudViewManager;
        private bool _isDisposed;
        
        private HudData _currentHudData;
        public bool IsReplayer;

        public bool IsHudCreated;

        /// <summary>
        /// Nicknames whose table-stats mode is on. Each HudData gets its own ToList copy, so later
        /// toggles do not change HudData already built.
        /// </summary>
        private List<string> _playersInTableStatsMode;
        /// <summary>
        /// One hand provider per SideSoftware, created on first use. Access is guarded by locking
        /// the dictionary itself rather than _lock.
        /// </summary>
        private readonly Dictionary<SideSoftware, HandFromMessageManager> _handMassageProviders;
        public SessionAdvanced Log;

        /// <summary>
        /// Game number of the last auto-imported hand applied. It stays null until the first one,
        /// so the first import is never skipped.
        /// </summary>
        private long? _lastAutoImportedTableHandGn;

        public IntPtr TableHwnd { get => _tableHwnd; set => _tableHwnd = value; }
        public Rooms Room { get => _room; set => _room = value; }
        public HudData CurrentHudData { get => _currentHudData; private set => _currentHudData = value; }

        /// <summary>
        /// Resolves the shared config and party-cache services from Workflow and opens a log
        /// session keyed by the window handle. OnHandAutoImported and CreateHud may later rename
        /// that session after the table.
        /// </summary>
        public TableHudManager(IntPtr tableHwnd, Rooms room)
        {
            _lock = new object();
            _tableHwnd = tableHwnd;
            _room = room;
            _config = Workflow.Get<IRegHelper>();
            _dynamicHandsFlow = new TableDynamicHandsFlow();
            _tablesPsdCache = Workflow.Get<TablesPsdCache>();
            _handMassageProviders = new Dictionary<SideSoftware, HandFromMessageManager>();
            _playersInTableStatsMode = new List<string>();
            Log = LogSessions.GetTableSession(tableHwnd);
        }
        
        public void HandleDynamicMsg(DynamicMessagesSequence msg)
        {
            if (_isDisposed)
                return;

            Log.EnterMethod($"TableHudManager.HandleDynamicMsg {msg.IndexString}");
            var totalStopWatch = Stopwatch.StartNew();

            // data is assigned before Process runs, so a hand whose Process call throws still
            // reaches HandleDynamicHand. Only a GetHand failure leaves it null.
            Hand data = null;
            try
            {
                data = GetHandFromMessageProvider(msg.SideSoftware).GetHand(msg);
                data.Process(_config);
            }
            catch (Exception e)
            {
                Log.LogException("Exception in THM.HandleDynamicMsg", e);
            }
            if (data != null)
                HandleDynamicHand(data);
            else
                Log.LogError("hand in null in THM.HandleDynamicMsg");

            totalStopWatch.Stop();
            Log.LeaveMethod(String.Format("TableHudManager.HandleDynamicMsg {0} {1}ms", msg.IndexString, totalStopWatch.ElapsedMilliseconds));
        }

        /// <summary>
        /// Applies the filters in order: stale message, party-cache update, zoom fold, hero fold
        /// already seen, hero-action gating, hero sit-out. A new game number then creates or
        /// refreshes the whole HUD, while a known one only updates the current hand. Exceptions are
        /// logged and swallowed.
        /// </summary>
        public void HandleDynamicHand(Hand hand)
        {
            lock (_lock)
            {
                try
                {
                    Log.LogMessage($@"Enter THM.HandleDynamicHand.lock for #{hand.DynamicMessage?.IndexOverall}");

                    if (_isDisposed)
                        return;

                    if (!hand.IsLive)
                    {
                        if (hand.DynamicMessage == null)
                            throw new ArgumentException("hand.DynamicMessage is null");
                        
                        // Example: with _lastProcessedMessageIndex 7, a message at index 5 is
                        // dropped. A message at index 7 passes, because only strictly older
                        // indices are skipped.
                        if (hand.DynamicMessage.IndexOnTable < _lastProcessedMessageIndex)
                        {
                            Log.LogWarning($@"Skipping messagesSequence because older sequence has been already processed
msg.IndexOnTable={hand.DynamicMessage.IndexOnTable}
_lastProcessedMessageIndex={_lastProcessedMessageIndex}
{hand.DynamicMessage}");
                            return;
                        }
                    }
                    
                    _lastProcessedMessageIndex = hand.IsLive ? default : hand.DynamicMessage?.IndexOnTable ?? default;
                    // Anonymous tables have departed players removed from the cache. Other tables
                    // only have their player list checked against it.
                    if (hand.IsAnonimousTable)
                        _tablesPsdCache.RemoveLeavedPlayers(TableHwnd, hand.Players.Select(x => x.Nickname).ToList());
                    else
                        _tablesPsdCache.CheckLeavedPlayers(TableHwnd, hand.Players.Select(x => x.Nickname).ToList());

                    // Zoom hands where the hero has folded stop here, before the hands flow sees
                    // them.
                    if (hand.IsZoom && hand.HeroPlayerByConfig != null && hand.HeroPlayerByConfig.IsFolded)
                        return;

                    // Tested before OnDynamicHandReceived. The message that records the hero's
                    // fold is therefore still fed to the flow, and only later messages of that
                    // game are ignored.
                    if (_dynamicHandsFlow.СurrentGamenumber == hand.GameNumber && _dynamicHandsFlow.IsHerosFoldHappened)
                        return;
                    
                    _dynamicHandsFlow.OnDynamicHandReceived(hand);

                    // In this mode the HUD refreshes only when it is the hero's turn. At hand
                    // start that means the first player to act; otherwise it is the next player
                    // after the last action. ReferenceEquals requires the very same player object
                    // as HeroPlayerByConfig.
                    if (ConfigHudGeneral.I.UpdateHudOnlyOnHerosAction)
                    {
                        if (hand.IsInInitialState)
                        {
                            if (!ReferenceEquals(hand.FirstPlayerToAct, hand.HeroPlayerByConfig))
                                return;
                        }
                        else
                        {
                            if (!ReferenceEquals(hand.LastAction?.NextPlayerToAct, hand.HeroPlayerByConfig))
                                return;
                        }
                    }
                        
                    if (hand.HeroPlayerSitOuted != null)
                        return;
                    
                    // The game number is recorded only in this branch. If CreateHud declines, for
                    // example on stakes, IsHudCreated stays false. Later messages of the same game
                    // then reach UpdateHudForHand, which returns at once.
                    if (hand.GameNumber != _lastProcessedGameNumber)
                    {
                        // Unverified live hands are treated like a hand start even when actions
                        // exist.
                        if (hand.IsInInitialState || hand.IsLiveUnverified)
                        {
                            var hudData = HudDataHelper.GetHudDataOnHandStart(hand, HandSources.Dynamic,
                                hand.HeroPlayer, Log,
                                _playersInTableStatsMode.ToList(), null, null);

                            hudData.TableHudManager = this;
                            
                            if (IsHudCreated)
                            {
                                UpdateHudForNewHand(hudData);
                            }
                            else
                            {
                                CreateHud(hudData);
                            }

                            _lastProcessedGameNumber = hand.GameNumber;
                        }
                        else
                        {
                            // A new game first seen mid-hand, for example after the window opened
                            // late, is built from its current action state instead of from the
                            // start.
                            var hudData = HudDataHelper.GetHudDataOnActionInHand(hand, HandSources.Dynamic,
                                hand.HeroPlayer, Log,
                                _playersInTableStatsMode.ToList(), null, null);

                            hudData.TableHudManager = this;

                            if (IsHudCreated)
                            {
                                UpdateHudForNewHand(hudData);
                            }
                            else
                            {
                                CreateHud(hudData);
                            }
                            
                            _lastProcessedGameNumber = hand.GameNumber;
                        }
                    }
                    else if (!hand.IsLiveUnverified)
                    {
                        var hudData = HudDataHelper.GetHudDataOnActionInHand(hand, HandSources.Dynamic,
                            hand.HeroPlayer, Log,
                            _playersInTableStatsMode.ToList(), null, null);

                        if (hudData == null)
                            return;
                        
                        hudData.TableHudManager = this;

                        UpdateHudForHand(hudData);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogException("in TableHudManager.HandleDynamicHand", ex);
                }
            }
        }

        /// <summary>
        /// Applies an imported hand history to the HUD, always as a hand start. It creates the HUD
        /// if none exists yet, and otherwise replaces it for the new hand.
        /// </summary>
        public void OnHandAutoImported(Hand hand)
        {
            Log.EnterMethod("TableHudManager.OnHandAutoImported");
            lock (_lock)
            {
                // Captured before any work, so the create-or-update choice reflects the HUD state
                // on entry.
                var isHudNotCreated = !IsHudCreated;
                var handSource = HandSources.AutoImport;

                // The replayer keeps its own session name. Other tables rename the log after the
                // real table name.
                if (Log.Name != hand.TableName && !string.IsNullOrWhiteSpace(hand.TableName) && !IsReplayer)
                    Log.Name = hand.TableName;

                // Example: after game 1005 was applied, game 1003 is skipped. Game 1005 arriving
                // again is processed, because equal numbers pass.
                if (_lastAutoImportedTableHandGn.HasValue && hand.GameNumber < _lastAutoImportedTableHandGn)
                {
                    Log.LogMessage($@"Skipping updating hud for auto imported hand #{hand.GameNumber} because HUD at this table has been updated for hand with bigger gamenumber #{_lastAutoImportedTableHandGn}");
                    Log.LeaveMethod("TableHudManager.OnHandAutoImported");
                    return;
                }
                
                Log.LogMessage($@"Entered lock in OnHandAutoImported hand#{hand.GameNumber}");
                if (_isDisposed)
                {
                    Log.LeaveMethod("TableHudManager.OnHandAutoImported");
                    return;
                }

                var hudData = HudDataHelper.GetHudDataOnHandStart(hand, handSource, hand.HeroPlayer, Log,
                    _playersInTableStatsMode.ToList(), null, null);

                if (hudData == null)
                {
                    Log.LeaveMethod("TableHudManager.OnHandAutoImported");
                    return;
                }

                hudData.TableHudManager = this;

                // The anonymous flag is read from the built HudData's hand, while the nicknames
                // come from the incoming hand.
                if (hudData.Hand.IsAnonimousTable)
                    _tablesPsdCache.RemoveLeavedPlayers(TableHwnd, hand.Players.Select(x => x.Nickname).ToList());
                else
                    _tablesPsdCache.CheckLeavedPlayers(TableHwnd, hand.Players.Select(x => x.Nickname).ToList());
                
                if (isHudNotCreated)
                {
                    CreateHud(hudData);
                }
                else
                {
                    UpdateHudForNewHand(hudData);
                }

                _lastAutoImportedTableHandGn = hand.GameNumber;
            }

            Log.LeaveMethod("TableHudManager.OnHandAutoImported");
        }
        
        /// <summary>
        /// Does nothing until a HUD view exists. _hudViewLogical and CurrentHudData are set
        /// together in CreateHud, so CurrentHudData is non-null here. A full redraw happens only
        /// when the logical view reports that it needs one.
        /// </summary>
        public void HandleNewShowdownInfo(ShowdownHudInfo info)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            Log.EnterMethod("TableHudManager.HandleNewShowdownInfo");

            if (_hudViewLogical != null)
            {
                _hudViewLogical.HandleShowdownHudInfoChanged(info);
                CurrentHudData.ShowdownHudInfo = info;
                if (_hudViewLogical.RequiresUpdate)
                {
                    UpdateHudForHand(CurrentHudData);
                }
            }

            Log.LeaveMethod("TableHudManager.HandleNewShowdownInfo");
        }
        
        /// <summary>
        /// Requires a created HUD, since CurrentHudData and _tableHudViewManager are used without
        /// null checks. Adding a nickname twice or removing an absent one leaves the list
        /// unchanged.
        /// </summary>
        public void HandleTableStatsModeSwitch(string nickname, bool isTableStatsModeActivated)
        {
            lock (_lock)
            {
                if (isTableStatsModeActivated)
                    _playersInTableStatsMode.AddIfNotContains(nickname);
                else
                    _playersInTableStatsMode.RemoveIfExists(nickname);
                
                CurrentHudData.PlayersInTableStatsMode = _playersInTableStatsMode.ToList();

                _hudViewLogical?.HandleTableStatsModeSwitch(nickname, isTableStatsModeActivated);
                
                _tableHudViewManager.OnHandUpdate(() => IsHudForHandIncomplete(CurrentHudData));
            }
        }

        /// <summary>
        /// Refuses to build the HUD when the licence rules put the hand's stakes out of range.
        /// Otherwise it measures the table, builds the logical view, and creates the visual view on
        /// the dispatcher, blocking until that finishes. IsHudCreated is set only inside that
        /// dispatcher call.
        /// </summary>
        public void CreateHud(HudData hudData)
        {
            if (hudData.Hand.TableName != null && hudData.Hand.TableName != Log.Name)
                Log.Name = hudData.Hand.TableName;
            
            Log.EnterMethod($"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
            Log.IncCounter("CreateHud calls");

            try
            {
                // PokerMaster hands, an active trial and replayer hands all bypass the stakes
                // checks.
                if (hudData.Hand.Room != Rooms.PokerMaster)
                {
                    if (!((LicenseProvider.TrialInfoAnswer != null && LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive) || hudData.HandSource == HandSources.Replayer))
                    {
                        var h = hudData.Hand;
                        var subscriptionInfo =
                            LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor);

                        // An active, unexpired subscription supplies the limits; otherwise the
                        // fixed limits below apply. Buy-in and big blind are multiplied by 100
                        // before comparison.
                        if (subscriptionInfo != null &&
                            subscriptionInfo.IsActive &&
                            subscriptionInfo.DateEnds > DateTime.Now)
                        {
                            if ((h.IsTourney && h.TournamentInfo.BuyIn * 100 > subscriptionInfo.MaxBuyinInCents) ||
                                (!h.IsTourney && h.IsLimit && h.BBAmount * 100 > subscriptionInfo.LimCashMaxBb) ||
                                (!h.IsTourney && !h.IsLimit && h.BBAmount * 100 > subscriptionInfo.NlCashMaxBb))
                            {
                                Log.LogWarning("Out of stakes : " + (string.IsNullOrWhiteSpace(h.HHString)
                                                   ? h.TableTitle
                                                   : h.HH.GetStrokes().FirstOrDefault()));
                                _isLicenseExpired = true;
                                return;
                            }
                        }
                        else
                        {
                            // Example: a non-limit cash hand with BBAmount 0.5 gives 50, which is
                            // above 25, so no HUD is created. With BBAmount 0.25 the result equals
                            // 25 and passes, since only values strictly greater are refused.
                            if ((h.IsTourney && h.TournamentInfo.BuyIn * 100 > 1300) ||
                                (!h.IsTourney && h.IsLimit && h.BBAmount * 100 > 200) ||
                                (!h.IsTourney && !h.IsLimit && h.BBAmount * 100 > 25))
                            {
                                Log.LogWarning("Out of stakes : " + (string.IsNullOrWhiteSpace(h.HHString)
                                                   ? h.TableTitle
                                                   : h.HHString));
                                _isLicenseExpired = true;
                                return;
                            }
                        }
                    }
                }

                // A null area means the window could not be measured. Nothing is created and
                // IsHudCreated stays false, so the next hand tries CreateHud again.
                var tableArea = GetTablePrescaleClientArea(hudData);

                if (tableArea != null)
                {
                    var hudTableArea = HudScaleHelper.GetHudTableArea(tableArea.Value);
                    _hudViewLogical = new HudViewLogical(hudData, hudTableArea, this);
                    
                    _tableHudViewManager = new TableHudViewManager();

                    CurrentHudData = hudData;

                    // Wait blocks the calling thread, which may hold _lock, until the UI thread
                    // has built the view. IsHudCreated is therefore settled before the caller
                    // continues.
                    DispatcherHelper.Invoke(() =>
                        {
                            try
                            {
                                _tableHudViewManager.Create(_hudViewLogical, hudData, Log);
                                IsHudCreated = true;
                            }
                            catch (Exception ex)
                            {
                                Log.LogExceptionUnique("Failed to create HDD in  _tableHudViewManager.Create", ex, null, Level.Warning);
                                IsHudCreated = false;
                            }
                        }).Wait();
                }
            }
            finally
            {
                Log.LeaveMethod($"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
            }
        }

        /// <summary>
        /// Builds a fresh HudViewLogical for the new HudData and hands it to the existing view
        /// manager. CreateHud must have succeeded first. If the window cannot be measured,
        /// CurrentHudData is left unchanged.
        /// </summary>
        public void UpdateHudForNewHand(HudData hudData)
        {
            Log.IncCounter("UpdateHudForNewHand calls");
            if (!IsHudCreated)
                return;

            var tableArea = GetTablePrescaleClientArea(hudData);
            if (tableArea != null)
            {
                var hudTableArea = HudScaleHelper.GetHudTableArea(tableArea.Value);

                // Showdown info already received is kept only while the current dynamic hand is
                // still the same game. A different game number drops it.
                if (CurrentHudData.ShowdownHudInfo != null &&
                    CurrentHudData.Hand.GameNumber == CurrentHudData.ShowdownHudInfo.Hand.GameNumber &&
                    CurrentHudData.Hand.IsDynamic)
                    hudData.ShowdownHudInfo = CurrentHudData.ShowdownHudInfo;
                
                CurrentHudData = hudData;
                _hudViewLogical = new HudViewLogical(hudData, hudTableArea, this);
                DispatcherHelper.Invoke(() => _tableHudViewManager.OnNewHandReceived(_hudViewLogical, hudData, () => IsHudForHandIncomplete(hudData))).Wait();
            }
        }

        /// <summary>
        /// Unlike UpdateHudForNewHand, this keeps the existing HudViewLogical and updates it in
        /// place, and it does not re-measure the table.
        /// </summary>
        public void UpdateHudForHand(HudData hudData)
        {
            Log.IncCounter("UpdateHudForHand calls");
            if (!IsHudCreated)
                return;
            
            _hudViewLogical.Update(hudData);
            CurrentHudData = hudData;
            DispatcherHelper.Invoke(() => _tableHudViewManager.OnHandUpdate(() => IsHudForHandIncomplete(hudData))).Wait();
        }

        /// <summary>
        /// Tells the view manager whether the shown hand is still in progress. It returns true only
        /// outside hero-action-only mode, when the hand's game number matches the flow's last hand,
        /// the hand is dynamic, the hero's fold was not the last action, and the source is not the
        /// replayer.
        /// </summary>
        private bool IsHudForHandIncomplete(HudData hudData)
        {
            long? lastProcesedGn = null;
            var lastHand = _dynamicHandsFlow.GetLastHand();
            if (lastHand != null)
                lastProcesedGn = lastHand.GameNumber;

            // Example: if the flow's last hand is game 42 and the HUD shows game 42 mid-hand, the
            // result is true. If the HUD shows game 41, the result is false.
            if (ConfigHudGeneral.I.UpdateHudOnlyOnHerosAction)
                return false;

            if (lastProcesedGn != hudData.Hand.GameNumber || !hudData.Hand.IsDynamic || hudData.Hand.IsLastActionHerosFold())
                return false;

            return hudData.HandSource != HandSources.Replayer;
        }

        /// <summary>
        /// Returns the cached provider for the side software, or creates one with room-specific
        /// hero name, table title and title verification helpers. Room is read only at creation, so
        /// changing it later does not affect cached providers.
        /// </summary>
        public HandFromMessageManager GetHandFromMessageProvider(SideSoftware sideSoftware)
        {
            lock (_handMassageProviders)
            {
                HandFromMessageManager handFromMessageManager;
                if (_handMassageProviders.ContainsKey(sideSoftware))
                {
                    handFromMessageManager = _handMassageProviders[sideSoftware];
                }
                else
                {
                    handFromMessageManager = new HandFromMessageManager(Room, sideSoftware,
                        HeronameProviderFactory.GetHeronameProvider(Room), TableTitleDataHelperFactory.GeTableTitleDataHelper(Room), VerifyTableTitleFactory.GetVerifyTableTitle(Room));
                    
                    _handMassageProviders.Add(sideSoftware, handFromMessageManager);
                }

                return handFromMessageManager;
            }
        }
        
        /// <summary>
        /// Measures the window from hudData.TableHwnd rather than from this manager's TableHwnd. A
        /// failed measurement is logged under the table name and returns null.
        /// </summary>
        private Rect? GetTablePrescaleClientArea(HudData hudData)
        {
            var clArea = WinApiHelper.GetClientArea(hudData.TableHwnd);
            if (clArea == null)
            {
                LogSessions.GetSession(hudData.Hand.TableName ?? "UnknownTableName").LogWarning(
                    "Can't show hud for table because WinApiHelper.GetWindowArea returned null in TableHudController.CreateHud");
                return default;
            }
            
            var tableWidthShift = MaterialWindow.ShadowMarginShift;

            // Replayer windows are shrunk by the shadow margin and their top is adjusted. When the
            // replayer knows its current hand, its size replaces the measured width and height.
            if (hudData.HandSource == HandSources.Replayer)
            {
                clArea = clArea.Value.SubsctractMargin(tableWidthShift).ExtentTop(-30);
                if (hudData.ReplayerViewModel?.CurrentHand != null)
                    clArea = new Rect(clArea.Value.Left, clArea.Value.Top, hudData.ReplayerViewModel.CurrentHand.ReplayerSize.Width, hudData.ReplayerViewModel.CurrentHand.ReplayerSize.Height);
            }

            return clArea;
        }

        /// <summary>
        /// Same measurement as the HudData overload, but driven by the IsReplayer flag and
        /// CurrentHudData instead of a HudData's source.
        /// </summary>
        public Rect? GetTableClientArea()
        {
            var clArea = WinApiHelper.GetClientArea(TableHwnd);
            if (clArea == null)
                return null;
            
            var tableArea = clArea.Value;
            
            if (!IsReplayer) 
                return tableArea;
            
            // Replayer areas shorter than 30 return null, matching the 30 passed to ExtentTop
            // below.
            if (tableArea.Height < 30)
                return null;

            var tableWidthShift = MaterialWindow.ShadowMarginShift;

            var tableWindowLocation = tableArea.SubsctractMargin(tableWidthShift).ExtentTop(-30);

            if (CurrentHudData?.ReplayerViewModel?.CurrentHand != null)
                tableWindowLocation = new Rect(tableWindowLocation.Left, tableWindowLocation.Top,
                    CurrentHudData.ReplayerViewModel.CurrentHand.ReplayerSize.Width,
                    CurrentHudData.ReplayerViewModel.CurrentHand.ReplayerSize.Height);

            return tableWindowLocation;
        }
        
        /// <summary>
        /// Scales the client area through HudScaleHelper and returns its pre-scaled part, or null
        /// when the window cannot be measured.
        /// </summary>
        public Rect? GetTablePrescaleClientArea()
        {
            var clArea = GetTableClientArea();
            if (clArea == null)
                return null;
            
            return HudScaleHelper.GetHudTableArea(clArea.Value).PrescaledClientArea;
        }
        
        /// <summary>
        /// Stores the chosen profile on the game type, sets the profiles-dialog flag and saves the
        /// configuration before rebuilding the HUD.
        /// </summary>
        public void OnProfileSwitched(GameTypeOption gameType, int profileId)
        {
            gameType.HudProfileId = profileId;

            ConfigGameTypes.I.RequiresProfilesDialog = true;

            ConfigGameTypes.I.Save();

            OnProfileUpdated(gameType, profileId);
        }

        /// <summary>
        /// New game types are put at the front of the recent list, and ones already listed are not
        /// added again. The configuration is saved either way.
        /// </summary>
        public void OnGameTypeSwitched(GameTypeOption gameType, int profileId)
        {
            if (!ConfigGameTypes.I.PreviousGameTypesInHud.Any(x => x.Equals(gameType)))
                ConfigGameTypes.I.PreviousGameTypesInHud.InsertAndRefresh(0, gameType);
            ConfigGameTypes.I.Save();
            
            OnProfileUpdated(gameType, profileId);
        }

        /// <summary>
        /// Rebuilds HudData for the current hand under the given profile, using start or action
        /// state to match the HUD now shown. It then reapplies the view as a new hand. A created
        /// HUD is needed, since CurrentHudData is read without a null check.
        /// </summary>
        private void OnProfileUpdated(GameTypeOption gameType, int profileId)
        {
            HudData hudData = null;
            HudProfile profile = MultyEntityExtensions.GetEntity<HudProfile>(profileId);
            // The display options' hits are those of the profile shown, not of the hand's game type.
            var hitedDisplayFilters = HudDataHelper.GetHitedDisplayFilters(CurrentHudData.Hand, profile);
            if (CurrentHudData.IsInitialHandState)
                hudData = HudDataHelper.GetHudDataOnHandStart(CurrentHudData.Hand, CurrentHudData.HandSource,
                    CurrentHudData.PlayerOnPrefferedSeat, Log, _playersInTableStatsMode.ToList(), hitedDisplayFilters, CurrentHudData.ReplayerViewModel);
            else
                hudData = HudDataHelper.GetHudDataOnActionInHand(CurrentHudData.Hand, CurrentHudData.HandSource,
                    CurrentHudData.PlayerOnPrefferedSeat, Log, _playersInTableStatsMode.ToList(), hitedDisplayFilters, CurrentHudData.ReplayerViewModel);

            if (hudData != null)
            {
                hudData.GameTypeOption = gameType;
                hudData.HudProfile = profile;
                hudData.HudPopupProxy = Workflow.Get<HudProfileProxyProvider>().GetProxy(profileId);
                hudData.TableHudManager = this;
            
                UpdateHudForNewHand(hudData);
            }
        }
        
        /// <summary>
        /// Taking _lock lets any hand in progress finish first. Afterwards the flag makes hand
        /// handling and auto-import return early.
        /// </summary>
        public void Dispose()
        {
            lock (_lock)
            {
                _isDisposed = true;

                if (Log != null)
                {
                     LogSessions.RemoveSession(Log);
                }
                
                // The view manager is disposed through the dispatcher, and Wait is skipped when no
                // task is returned.
                var loadTask = DispatcherHelper.InvokeIfNotSTA(() => _tableHudViewManager?.Dispose());
                loadTask?.Wait();
            }
        }
    }
}
