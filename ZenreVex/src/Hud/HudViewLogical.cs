/*
 * Keeps the HUD overlay for one table in step with each new HudData snapshot. Update compares
 * every player's dynamic display data with the previous snapshot and publishes changes. It also
 * removes or collapses the stat panels of folded players and, in the replayer, adds back panels
 * whose display options now match. Each panel is a StatPageItemViewLogical child placed by
 * HudDeltaHelper from its HudDeltaParams and the HudTableArea sizes, and OnTableSizeChanged
 * recomputes those margins. The showdown, dynamic-data and table-stats handlers all read _HudData
 * as set by the last Update, and every change to the children sets RequiresUpdate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Database;
using ZenreVex.Entities;
using ZenreVex.Hud.Entities;
using ZenreVex.Hud.Helpers;
using ZenreVex.Hud.Controls;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public partial class HudViewLogical : GridLogical
    {
        #region Private Fields

        private readonly PlayerNotesProvider _PlayerNotesProvider;
        /// <summary>
        /// Per-table statistics used only in table-stats mode, looked up by table window handle and
        /// zoom flag.
        /// </summary>
        private readonly TablesPsdCache _TablesPsdCache;

        #endregion

        #region Public Fields
        /// <summary>
        /// Update publishes each player's changed dynamic display data here while the dynamic HUD
        /// is active, so it must be assigned before the first Update.
        /// </summary>
        public DisplayDataChangedEventAggregator DisplayDataChangedEventAggregator;
        public PlayerStacksizeDataChangedEventAggregator PlayerStacksizeDataChangedEventAggregator;
        /// <summary>
        /// Seat rotation passed with each player's seat number and table size to
        /// SeatNmbHelper.Offset when a stat panel is placed.
        /// </summary>
        public int Offset;
        #endregion

        #region Private Fields

        /// <summary>
        /// Handed unchanged to every StatisticsViewData built by GetStatisticsViewData.
        /// </summary>
        private readonly List<NoteGroup> _NoteGroups;
        /// <summary>
        /// HUD-wide context whose flags (restrictions, dynamic HUD, statistics prohibited,
        /// replayer) gate most branches; per-player contexts are cloned from it when no panel for
        /// that player exists yet.
        /// </summary>
        private readonly StatisticsViewContext _DataProvidingParams;

        /// <summary>
        /// Snapshot from the call before the latest Update, used only to detect which players'
        /// display data changed.
        /// </summary>
        private HudData _LastHudData;
        private HudData _HudData;
        /// <summary>
        /// Supplies the prescaled client area size and gaps that AddStatPageItem and the showdown
        /// views use for positioning; AddStatPageItem logs a warning and adds nothing when it is
        /// null.
        /// </summary>
        private readonly HudTableArea _HudArea;
        /// <summary>
        /// SmartInspect session used for method enter/leave entries and for the visible-panel
        /// dumps.
        /// </summary>
        private readonly SessionAdvanced _Session;
        private readonly PreflopChartsDetectionManager _PreflopChartsDetectionManager;
        private HeroIdProvider _HeroIdProvider;

        #endregion

        #region Public Methods

        /// <summary>
        /// Runs the constructor inside a task started with Task.Factory.StartNew and returns the
        /// instance once that task finishes; an exception thrown by the constructor surfaces at the
        /// await.
        /// </summary>
        public static async Task<HudViewLogical> InitAsync(HudData hudData, HudTableArea hudArea, ISwitchProfileDialogObserver iSwitchProfileDialogObserver)
        {
            HudViewLogical result = await Task.Factory.StartNew(() => new HudViewLogical(hudData, hudArea, iSwitchProfileDialogObserver));
            return result;
        }

        /// <summary>
        /// Applies a new snapshot: republishes changed dynamic data, hides panels of folded
        /// players, restores panels in the replayer, refreshes stack sizes and logs what is
        /// visible.
        /// </summary>
        public void Update(HudData hudData)
        {
            // Thrown before EnterMethod, so a null snapshot leaves no unmatched enter entry in the
            // log.
            if (hudData == null)
                throw new ArgumentNullException("hudData");

            _Session.EnterMethod("HudViewLogical.Update");

            try
            {
                // The old snapshot is moved aside before the new one is stored, so the comparison
                // below sees the previous hand state.
                _LastHudData = _HudData;
                _HudData = hudData;

                //  update DynamicHud Controls, or just log them
                hudData.LogPlayerDynamicDisplayDatas(_Session);
                foreach (PlayerDynamicDisplayData displayData in hudData.PlayerDynamicDisplayDatas)
                {
                    // A player counts as hero when the nickname equals that of the preferred-seat
                    // player; a null preferred-seat player gives a null nickname on that side.
                    bool isHero = displayData.Player.Nickname == hudData.PlayerOnPrefferedSeat?.Nickname;

                    // After an initial hand state no old data is used, so every player counts as
                    // changed and is republished.
                    var oldDisplayData = !_LastHudData.IsInitialHandState ?
                        _LastHudData.PlayerDynamicDisplayDatas?.FirstOrDefault(x => object.Equals(x.Player.Nickname, displayData.Player.Nickname))
                        : null;

                    // Dynamic display data reaches panels and subscribers only when the dynamic
                    // HUD is on and no restrictions apply.
                    if (!_DataProvidingParams.IsRestrictionsApplied && _DataProvidingParams.IsDynamicHudEnabled)
                    {
                        //  update Controls and DataContext
                        if (oldDisplayData == null || !displayData.Equals(oldDisplayData))
                        {
                            // Panels are adjusted first and subscribers are notified afterwards,
                            // so a subscriber that inspects the children sees the updated set.
                            OnDynamicDisplayDataChanged(displayData);
                            DisplayDataChangedEventAggregator.Publish(displayData);
                        }
                    }
                    var isStatisticsOff = _DataProvidingParams.IsStatisticsProhibited;
                    if (!isStatisticsOff)
                    {
                        // Folded players are hidden for hands that are not live, and for live
                        // hands only when the hero is in them.
                        if (!(_HudData.Hand.IsLive || _HudData.Hand.IsLiveUnverified) || _HudData.Hand.HasHero)
                        {
                            // Because && binds tighter than ||, this reads as (player folded and
                            // HideHudIfFolded) or (hero folded and HideHudIfHeroFolded outside the
                            // replayer).
                            if (displayData.IsFolded && ConfigHudGeneral.I.HideHudIfFolded ||
                                displayData.IsHeroFolded && ConfigHudGeneral.I.HideHudIfHeroFolded && !_DataProvidingParams.IsReplayer)
                            {
                                // Materialized into a list because Children is modified inside the
                                // loop below.
                                List<StatPageItemViewLogical> removedStatPageItemsFromView =
                                    Children.OfType<StatPageItemViewLogical>()
                                        .Where(x => x.Player.Equals(displayData.Player))
                                        .ToList();
                                foreach (StatPageItemViewLogical statPageItemView in removedStatPageItemsFromView)
                                {
                                    // Stats tables that still have cells to show after a fold are
                                    // collapsed through OnPlayerFolded; every other panel for the
                                    // player is removed outright.
                                    if (statPageItemView.FirstChild is StatsTableViewLogical)
                                    {
                                        StatsTableViewLogical stv = ((StatsTableViewLogical)statPageItemView.FirstChild);
                                        if (stv.HasCellsToShowAfterFold())
                                        {
                                            stv.OnPlayerFolded();
                                        }
                                        else
                                        {
                                            Children.Remove(statPageItemView);
                                        }
                                    }
                                    else
                                    {
                                        Children.Remove(statPageItemView);
                                    }
                                }

                                // Set whenever the player had panels, including when they were
                                // only collapsed rather than removed.
                                if (removedStatPageItemsFromView.Count > 0)
                                    RequiresUpdate = true;
                            }
                        }
                    }

                    // In the replayer with HideHudIfFolded, panels of a player who is not folded
                    // at this point are brought back: missing ones are added and fold-collapsed
                    // tables are rolled back.
                    if (_DataProvidingParams.IsReplayer && !displayData.IsFolded && ConfigHudGeneral.I.HideHudIfFolded)
                    {
                        // Reuses the context of an existing panel for this player so its
                        // table-stats mode and alias keys carry over; otherwise a clone of the
                        // HUD-wide context is made for the player.
                        var dataProvidingParams = GetDataProvidingParamsForPlayer(displayData.Player) 
                            ?? _DataProvidingParams.Clone().WithPlayer(displayData.Player).TableStatsMode(hudData.IsInTableStatsMode(displayData.Player.Nickname));
                        var statisticsViewData = GetStatisticsViewData(
                                hudData.Hand.FindPlayer(displayData.Player.Nickname), hudData, dataProvidingParams.IsTableStatsMode);

                        // The profile's items across all popup stat pages are copied to a list
                        // before iterating.
                        foreach (var statPageItem in hudData.HudProfile.Popup.StatPages
                                                     .SelectMany(x => x.StatPageItems).ToList())
                        {
                            // This branch runs only in the replayer, so IsReplayer is true here
                            // and every item is skipped for the hero whatever ShowOnHero returns.
                            if (isHero && (!statPageItem.ShowOnHero() || _DataProvidingParams.IsReplayer))
                                continue;

                            // When statistics are prohibited, only items explicitly allowed in
                            // that mode remain.
                            if (dataProvidingParams.IsStatisticsProhibited && !statPageItem.ShouldBeShownIfStatisticsProhibited)
                                continue;

                            // Items without display options always pass. At the initial hand state
                            // an item must pass HitsOnHandStart; later it must pass both the
                            // initial and the dynamic options for this player's display data.
                            if (statPageItem.DisplayOptions != null
                                && !((hudData.Hand.IsInInitialState && DisplayOptionsHelper.HitsOnHandStart(hudData.Hand,
                                        statisticsViewData.PlayerInHand, hudData.PlayerOnPrefferedSeat,
                                        statPageItem.DisplayOptions,
                                        statisticsViewData.HandsCount, !statisticsViewData.IsReg, statisticsViewData.GameTypeStatData, statPageItem.ContentFilterId ?? 0))
                                    || !hudData.Hand.IsInInitialState && DisplayOptionsHelper.HitsInitialOptions(hudData.Hand,
                                        statisticsViewData.PlayerInHand, hudData.PlayerOnPrefferedSeat, statPageItem.DisplayOptions,
                                        statisticsViewData.HandsCount, !statisticsViewData.IsReg, statisticsViewData.GameTypeStatData, statPageItem.ContentFilterId ?? 0)
                                    && DisplayOptionsHelper.HitsDynamicOptions(statPageItem.DisplayOptions, hudData.PlayerDynamicDisplayDatas.FirstOrDefault(x => x.Player.Equals(displayData.Player)))))
                                continue;

                            // An existing panel matches by the same StatPageItem reference and an
                            // equal player.
                            StatPageItemViewLogical statPageItemViewLogical =
                                Children.OfType<StatPageItemViewLogical>()
                                        .FirstOrDefault(
                                            x =>
                                            x.StatPageItem == statPageItem
                                            && object.Equals(x.Player, displayData.Player));

                            // A matching item with no panel yet is created and the loop moves on
                            // to the next item.
                            if (statPageItemViewLogical == null)
                            {
                                AddStatPageItem(statPageItem, statisticsViewData.PlayerInHand, hudData, statisticsViewData, dataProvidingParams);
                                RequiresUpdate = true;
                                continue;
                            }

                            // An existing table whose cells were removed by a fold is restored
                            // from the current display data; other existing panels are left as
                            // they are.
                            if (statPageItemViewLogical.FirstChild is StatsTableViewLogical
                                && ((StatsTableViewLogical)statPageItemViewLogical.FirstChild)
                                    .HasRemovedCellsDueToPlayerFold
                                )
                            {
                                StatsTableViewLogical statsTV = (StatsTableViewLogical)statPageItemViewLogical.FirstChild;
                                statsTV.OnPlayerFoldRollback(displayData);
                                continue;
                            }

                        }
                    }
                }


                //  update PlayerStacksizeDataChangedEventAggregator
                foreach (PlayerInHand player in hudData.Hand.Players)
                    PlayerStacksizeDataChangedEventAggregator.OnStacksizeDataChanged(player, hudData.Hand.Room);

                //  log stat page items
                LogAllVisibleStatPageItems();
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so children changed before the failure stay
                // changed and the stack-size and logging steps may not have run.
                LogSessions.Hud.LogExceptionUnique("in HudViewLogical.Update", ex);
            }

            // Also reached after a caught exception, so the enter and leave entries stay paired.
            _Session.LeaveMethod("HudViewLogical.Update");
        }


        /// <summary>
        /// Prefers an integrated alias for the nickname in that room, so statistics come from the
        /// whole alias; without one the key names the single nickname.
        /// </summary>
        private PlayerAliasKey GetPlayerAliasKey(PlayerInHand playerInHand, Rooms roomId)
        {
            PlayerAlias playerAlias = AliasHelper.FindIntegratedAlias(playerInHand.Nickname, roomId);

            return playerAlias == null ? playerInHand.Nickname.ToPlayerAliasKey(roomId) : new PlayerAliasKey() {AliasId = playerAlias.Id};
        }

        /// <summary>
        /// Same resolution as GetPlayerAliasKey, starting from a NicknameRoom because
        /// OnDynamicDisplayDataChanged has only the display data's player.
        /// </summary>
        private PlayerAliasKey CreatePlayerAliasKeyToGetPsd(NicknameRoom nicknameRoom)
        {
            PlayerAlias playerAlias = AliasHelper.FindIntegratedAlias(nicknameRoom.Nickname, nicknameRoom.Room);

            return playerAlias == null
                ? nicknameRoom.Nickname.ToPlayerAliasKey(nicknameRoom.Room)
                : new PlayerAliasKey { AliasId = playerAlias.Id };
        }

        /// <summary>
        /// Passing a resolved key skips a second alias lookup; the default key value triggers
        /// resolution from the player and the hand's room.
        /// </summary>
        private StatisticsViewData GetStatisticsViewData(PlayerInHand playerInHand, HudData hudData, bool hudIsInTableStatsMode, PlayerAliasKey key = new PlayerAliasKey()) 
        {
            if (key.IsDefault())
                key = GetPlayerAliasKey(playerInHand, hudData.Hand.Room);

            // In table-stats mode the data comes from the per-table cache, and a player missing
            // there gets an empty PlayerStatisticsData naming them; otherwise the alias-aware
            // cache is read with the key.
            var psd = hudIsInTableStatsMode 
                ? _TablesPsdCache.FindPsd(new TablePsdCacheId { TableHwnd = hudData.TableHwnd, IsZoom = hudData.GameType.IsZoom }, playerInHand.Nickname)
                    ?? new PlayerStatisticsData() {Player = playerInHand.Nickname.ToNicknameRoom(hudData.Hand.Room)}
                : PsdCacheHelper.GetPsd(key);

            // In table-stats mode the stored key is narrowed to the single player, while notes are
            // still fetched with the key resolved above.
            var result = new StatisticsViewData
            {
                Psd = psd,
                PlayerAliasKey = hudIsInTableStatsMode
                    ? PlayerAliasKey.FromSinglePlayer(playerInHand.Nickname, hudData.Hand.Room)
                    : key,
                HandsCount = psd.GetHandsCount(hudData.Hand.GameTypeOption.Id),
                GameTypeStatData = psd.GetGameTypeDataFull(hudData.Hand.GameTypeOption.Id),

                CurrentHand = hudData.Hand,
                GameTypeOption = hudData.Hand.GameTypeOption,
                NoteGroups = _NoteGroups,
                PlayerNotes = PlayerAliasNotesProvider.GetNotes(key),
                FilterIdsWithNotes = PlayerAliasNotesProvider.GetNotes(key).GetFilterIdsWithNotes(),
                PlayerInHand = playerInHand,
                PlayerDynamicDisplayData = hudData.PlayerDynamicDisplayDatas?.FirstOrDefault(x => x.Player.Nickname == playerInHand.Nickname)
            };

            return result;
        }

        /// <summary>
        /// Creates one positioned panel for a stat page item and player; the argument checks throw
        /// before anything is added.
        /// </summary>
        private void AddStatPageItem(StatPageItem statPageItem, PlayerInHand player, HudData hudData, StatisticsViewData statisticsViewData,
            StatisticsViewContext dataProvidingParams)
        {
            if (statPageItem == null)
                throw new ArgumentNullException("statPageItem");
            if (player == null)
                throw new ArgumentNullException("player");
            if (hudData == null)
                throw new ArgumentNullException("hudData");
            if (hudData.Hand == null)
                throw new ArgumentNullException(string.Format("{0}.{1}", "hudData", "Hand"));

            if (_HudArea == null)
            {
                Common.LogSessions.Hud.LogWarning(string.Format("Failed to add statpageitem \"{0}\" for player \"{1}\"(hand #{2}) because _hudArea (HudTableArea) is null in HudViewLogical.AddStatPageItem", statPageItem.Content, player.Nickname, hudData.Hand.GameNumber));

                return;
            }

            // Rotates the player's seat by Offset so panels follow the seat layout the HUD expects
            // rather than the raw seat number.
            int seatNmbOffset = SeatNmbHelper.Offset(player.SeatNmb, hudData.Hand.TableSize, Offset);
                
            // The delta parameters are stored on the panel, so OnTableSizeChanged can place it
            // again without this call.
            HudDeltaParams hdp = new HudDeltaParams(
                        hudData.Hand.Room,
                        hudData.Hand.TableSize,
                        hudData.GameType,
                        seatNmbOffset,
                        statPageItem.IdInPage,
                        _DataProvidingParams.IsReplayer);

            // The item's top-left bound is added to the seat-based position, so items of one seat
            // keep their layout relative to each other.
            var pos = HudDeltaHelper.GetPosition(hdp, _HudArea.PrescaledClientAreaSize, _HudArea.PrescaledGapX, _HudArea.PrescaledGapY, statPageItem.Bounds.TopLeft);
            // Anchored top-left with a margin, so the computed point is the panel's top-left
            // corner.
            AddLogicalChild(new StatPageItemViewLogical(statPageItem, statisticsViewData, dataProvidingParams, hdp)
                .WithMargin(pos.X, pos.Y, 0, 0)
                .AlignTopLeft());
        }

        /// <summary>
        /// Adds last-showdown views for the snapshot set by the latest Update; it returns without
        /// changes when the option is off.
        /// </summary>
        public void HandleShowdownHudInfoChanged(ShowdownHudInfo info)
        {
            if(info == null)
                throw new ArgumentNullException("info");
            if (!ConfigHudGeneral.I.ShowLastShowdown)
                return;

            AddShowdownHudInfoView(info, _HudData, _HudArea);
            RequiresUpdate = true;
        }

        private void AddShowdownHudInfoView(ShowdownHudInfo showdownHudInfo, HudData hudData, HudTableArea hudArea)
        {
            #region board

            // Nothing is drawn when no seat took part in the showdown, even if a board is known.
            if (showdownHudInfo.SeatInfos != null && showdownHudInfo.SeatInfos.Count != 0 && ConfigHudGeneral.I.ShowLastShowdown)
            {
                if (showdownHudInfo.Board != null)
                {
                    // The board view uses seat 0, an empty item id and no replayer flag, with the
                    // final flag set to true as for the seat views below.
                    var hdp = new HudDeltaParams(
                        hudData.Hand.Room,
                        hudData.Hand.TableSize,
                        hudData.GameType,
                        0,
                        Guid.Empty,
                        false,
                        true);


                    var pos = HudDeltaHelper.GetPosition(hdp, hudArea.PrescaledClientAreaSize, _HudArea.PrescaledGapX, _HudArea.PrescaledGapY);
                    AddLogicalChild(new ShowdownHudBoardViewLogical(showdownHudInfo.Board, _DataProvidingParams, hdp)
                        .WithMargin(pos.X, pos.Y, 0, 0)
                        .AlignTopLeft());
                }

                //  ShowdownSeatHudInfos

                foreach (var seatInfo in showdownHudInfo.SeatInfos)
                {
                    // The rotation is the hero's actual seat minus the configured preferred seat,
                    // or 0 when there is no configured hero or preferred seat. For example, a hero
                    // in seat 5 with preferred seat 2 gives an offset of 3.
                    int index = ConfigRooms.I.GetSeatsOffset(showdownHudInfo.Hand.HeroPlayerByConfig, hudData.Hand.TableSize, hudData.Hand.Room);


                    // Each showdown seat is rotated by the index from ConfigRooms, using the table
                    // size of the showdown's hand.
                    var offsetedCardsHudDeltaParams = new HudDeltaParams(
                        hudData.Hand.Room,
                        hudData.Hand.TableSize,
                        hudData.GameType,
                        SeatNmbHelper.Offset(seatInfo.SeatNmb, showdownHudInfo.Hand.TableSize, index),
                        Guid.Empty,
                        false,
                        true);

                    var pos2 = HudDeltaHelper.GetPosition(offsetedCardsHudDeltaParams, hudArea.PrescaledClientAreaSize, _HudArea.PrescaledGapX, _HudArea.PrescaledGapY);
                    // The view keeps the unrotated seat number together with the rotated delta
                    // parameters.
                    AddLogicalChild(new ShowdownHudSeatViewLogical(seatInfo.SeatNmb, _DataProvidingParams, offsetedCardsHudDeltaParams, seatInfo)
                        .WithMargin(pos2.X, pos2.Y, 0, 0)
                        .AlignTopLeft());
                }
            }

            #endregion
        }

        

        /// <summary>
        /// Brings one player's panels in line with new dynamic display data: first drops panels
        /// whose dynamic options no longer match, then adds items that now match.
        /// </summary>
        public void OnDynamicDisplayDataChanged(PlayerDynamicDisplayData displayData)
        {
            // The preferred-seat player is never changed by dynamic data.
            if (_HudData.PlayerOnPrefferedSeat?.Nickname == displayData.Player.Nickname)
                return;

            if (_DataProvidingParams.IsStatisticsProhibited || !_DataProvidingParams.IsDynamicHudEnabled)
                return;

            // Same context choice as in Update: reuse an existing panel's context for the player,
            // or clone the HUD-wide one.
            var dataProvidingParams = GetDataProvidingParamsForPlayer(displayData.Player) 
                ?? _DataProvidingParams.Clone().WithPlayer(displayData.Player).TableStatsMode(_HudData.IsInTableStatsMode(displayData.Player.Nickname));

            //  update already logged playeritemview and remove them
            List<FrameworkElementLogical> statPageItemViewLogicals =
                Children.OfType<StatPageItemViewLogical>()
                    .Where(x => x.Player.Equals(displayData.Player)
                        && x.StatPageItem.DisplayOptions != null
                        && !DisplayOptionsHelper.HitsDynamicOptions(x.StatPageItem.DisplayOptions, displayData))
                    .Cast<FrameworkElementLogical>()
                    .ToList();

            statPageItemViewLogicals
                    .ForEach(x =>
                    {
                        if (x.FirstChild is StatsTableViewLogical)
                        {
                            StatsTableViewLogical stv = (StatsTableViewLogical)x.FirstChild;
                            if (stv.HasCellsToShowAfterFold())
                                stv.OnPlayerFolded();
                            else
                                Children.Remove(x);
                        }
                        else
                        {
                            Children.Remove(x);
                        }
                        // Marked removed even when the table was only collapsed and is still in
                        // Children.
                        x.IsRemovedFromVisualTree = true;
                    });
            if (statPageItemViewLogicals.Count > 0)
                RequiresUpdate = true;

            var playerInHand = _HudData.Hand.FindPlayer(displayData.Player.Nickname);
            // The hero chosen in config is compared by reference with the hand's player object;
            // after removals the hero gets no panels added.
            if (_HudData.Hand.HeroPlayerByConfig != null && _HudData.Hand.HeroPlayerByConfig == playerInHand)
            {
                //  hero has no dynamic hud
                return;
            }

            //  add filtered by new displaydata logicalviews
            var key = CreatePlayerAliasKeyToGetPsd(displayData.Player);
            var psd = PsdCacheHelper.GetPsd(key);
            // With no statistics in the cache, hands count falls back to 0 and game-type data to
            // null for the option checks.
            var handsCount = psd?.GetHandsCount(_HudData.Hand.GameTypeOption.Id) ?? 0;
            var gameTypeStatData = psd?.GetGameTypeDataFull(_HudData.Hand.GameTypeOption.Id);
            foreach (StatPageItem statPageItem in _HudData.HudProfile.Popup.StatPages
                                                 .SelectMany(x => x.StatPageItems)
                                                 .Where(x =>
                                                 {
                                                     // Candidates need display options and either can
                                                     // miss on start but hit on action, or are in the
                                                     // replayer with hide-when-folded set or with global
                                                     // HideHudIfFolded while the player is not folded;
                                                     // they must also pass the dynamic and initial
                                                     // checks.
                                                     bool hitsOptions = x.DisplayOptions != null
                                                         && (x.DisplayOptions.CanMissOnStartButHitOnAction()
                                                             || _DataProvidingParams.IsReplayer
                                                                 && (x.DisplayOptions.HideWhenPlayerFolded
                                                                     || ConfigHudGeneral.I.HideHudIfFolded && !displayData.IsFolded))
                                                         && DisplayOptionsHelper.HitsDynamicOptions(x.DisplayOptions, displayData)
                                                         && DisplayOptionsHelper.HitsInitialOptions(_HudData.Hand, playerInHand, _HudData.PlayerOnPrefferedSeat,
                                                             x.DisplayOptions, handsCount, !playerInHand.IsReg, gameTypeStatData, x.ContentFilterId ?? 0);

                                                     // In the replayer with HideHudIfFolded, items
                                                     // without display options are also let through for a
                                                     // player who is not folded.
                                                     if (!hitsOptions
                                                         && !(_DataProvidingParams.IsReplayer && x.DisplayOptions == null
                                                             && ConfigHudGeneral.I.HideHudIfFolded && !displayData.IsFolded))
                                                         return false;

                                                     // An item is skipped when the player already has a
                                                     // panel with the same IdInPage, so repeated calls
                                                     // add no duplicates.
                                                     return !Children.OfType<StatPageItemViewLogical>()
                                                         .Any(y => y.StatPageItem.IdInPage == x.IdInPage && y.Player.Equals(displayData.Player));
                                                 }))
            {
                // The key already resolved above is passed on, so GetStatisticsViewData does not
                // repeat the alias lookup.
                AddStatPageItem(statPageItem, playerInHand, _HudData, GetStatisticsViewData(playerInHand, _HudData, dataProvidingParams.IsTableStatsMode, key), dataProvidingParams);
                RequiresUpdate = true;
            }
        }

        /// <summary>
        /// Rebuilds every panel of one player after table-stats mode is switched, keeping each
        /// panel's own context.
        /// </summary>
        public void HandleTableStatsModeSwitch(string nickname, bool isTableStatsActivated)
        {
            if (nickname == null)
                throw new ArgumentNullException("nickname");

            // Nothing changes while statistics are prohibited.
            if(_DataProvidingParams.IsStatisticsProhibited)
            {
                return;
            }
                
            var StatsTVLogicals = Children.OfType<StatPageItemViewLogical>()
                .Where(x =>
                {
                    var player = x.Player; 
                    return player != null  //cause clicking too fast on hud menu causes null
                        && player.Value.Nickname == nickname;
                }).ToList();

            if(StatsTVLogicals.Count <= 0) // because of the remove, there may be situations that none of the needed statstables exists so the user might have tried to activate tablestatsmode to bring then in, but again there are no players which statstable is not available
                return;

            PlayerInHand playerInHand = _HudData.Hand.FindPlayer(nickname);
            if (playerInHand == null)
                return;

            foreach (StatPageItemViewLogical statsTV in StatsTVLogicals)
            {
                if (isTableStatsActivated)  //save anyway because of save on change bug
                {  
                    // Activating swaps an alias key for the single player's key and keeps the
                    // alias key in PlayerAliasKeyBuf so it can be restored.
                    if (statsTV.Context.PlayerAliasKey.HasValue)
                    {
                        PlayerAliasKey key = statsTV.Context.PlayerAliasKey.Value;
                        if (key.IsAlias && statsTV.Context.Player.HasValue)
                        {
                            statsTV.Context.PlayerAliasKeyBuf = statsTV.PlayerAliasKey;
                            statsTV.Context.PlayerAliasKey = PlayerAliasKey.FromSinglePlayer(statsTV.Context.Player.Value);
                        }
                    }
                }
                else
                {
                    // Deactivating restores the buffered alias key and clears the buffer; without
                    // a buffered key the context is left unchanged.
                    if (statsTV.Context.PlayerAliasKeyBuf.HasValue)
                    {
                        statsTV.Context.PlayerAliasKey = statsTV.Context.PlayerAliasKeyBuf;
                        statsTV.Context.PlayerAliasKeyBuf = null;
                    }
                }

                // Each panel is removed and rebuilt with the same context, while its statistics
                // are read in the new mode.
                RemoveLogicalChild(statsTV);
                AddStatPageItem(statsTV.StatPageItem, playerInHand, _HudData, GetStatisticsViewData(playerInHand, _HudData, isTableStatsActivated), statsTV.Context);
            }
            RequiresUpdate = true;
        }

        #region FindStatsTableViewLogical

        /// <summary>
        /// Searches the direct children of every stat panel and returns the table view showing that
        /// exact StatsTable instance, or null.
        /// </summary>
        public StatsTableViewLogical FindStatsTableViewLogical(StatsTable statsTable)
        {
            var result = Children.OfType<StatPageItemViewLogical>()
                .SelectMany(x => x.Children)
                .OfType<StatsTableViewLogical>()
                .FirstOrDefault(x => x.StatTable == statsTable);

            return result;
        }

        #endregion

        #region GetRootView

        /// <summary>
        /// Uses the new area only for this pass; _HudArea is not replaced, so panels added later
        /// are placed with its sizes.
        /// </summary>
        public void OnTableSizeChanged(HudTableArea hudArea)
        {
            try
            {
                // Stat panels, the menu and the showdown board and seat views are repositioned from
                // their delta parameters. Any other child gets a default Point, which is the (0,0) margin. The root view's
                // margin is kept in sync because the visual element does not follow the logical
                // margin by itself.
                foreach (FrameworkElementLogical child in Children)
                {
                    Point pos = new Point();
                    if (child is StatPageItemViewLogical)
                        pos = HudDeltaHelper.GetPosition(((StatPageItemViewLogical)child).HudDeltaParams, hudArea.PrescaledClientAreaSize, hudArea.PrescaledGapX, hudArea.PrescaledGapY, ((StatPageItemViewLogical)child).StatPageItem.Bounds.TopLeft);
                    else if (child is HudMenuLogical)
                        pos = HudDeltaHelper.GetPosition(((HudMenuLogical)child).HudDeltaParams, hudArea.PrescaledClientAreaSize, hudArea.PrescaledGapX, hudArea.PrescaledGapY);
                    else if (child is ShowdownHudBoardViewLogical)
                        pos = HudDeltaHelper.GetPosition(((ShowdownHudBoardViewLogical)child).HudDeltaParams, hudArea.PrescaledClientAreaSize, hudArea.PrescaledGapX, hudArea.PrescaledGapY);
                    else if (child is ShowdownHudSeatViewLogical)
                        pos = HudDeltaHelper.GetPosition(((ShowdownHudSeatViewLogical)child).HudDeltaParams, hudArea.PrescaledClientAreaSize, hudArea.PrescaledGapX, hudArea.PrescaledGapY);

                    child.Margin = new Thickness(pos.X, pos.Y, 0, 0);
                    child.RootView.Margin = child.Margin;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged to the main session and swallowed, so children after the
                // failing one keep their old margins.
                LogSessions.Main.LogExceptionUnique("in HudViewLogical.OnTableSizeChanged", ex);
            }
        }

        #endregion

        /// <summary>
        /// Snapping to device pixels keeps the overlay's edges on whole pixels in WPF.
        /// </summary>
        public override System.Windows.FrameworkElement GetRootView()
        {
            FrameworkElement frameworkElement = base.GetRootView();

            frameworkElement.SnapsToDevicePixels = true;

            return frameworkElement;
        }

        /// <summary>
        /// Returns the context of the first panel for that player, or null when the player has
        /// none, so callers can fall back to a fresh clone.
        /// </summary>
        private StatisticsViewContext GetDataProvidingParamsForPlayer(NicknameRoom nicknameRoom)
        {
            var statsTV = Children.OfType<StatPageItemViewLogical>()
                .FirstOrDefault(x => object.Equals(x.Player, nicknameRoom));
            return statsTV?.Context;
        }

        private void LogAllVisibleStatPageItems()
        {
            // All grouping and formatting is skipped while the session is off.
            if (_Session.IsOn())
            {
                var groups = new Dictionary<string, List<StatPageItemViewLogical>>();
                foreach (StatPageItemViewLogical statPageItemView in Children.OfType<StatPageItemViewLogical>())
                {
                    // Panels are grouped under their alias key's title, one list per title.
                    groups.AddOrAddToList(statPageItemView.PlayerAliasKey.TitleUncachedOrThrow, statPageItemView);
                }

                InspectorViewerContext context = new InspectorViewerContext();
                foreach (KeyValuePair<string, List<StatPageItemViewLogical>> valuePair in groups)
                {
                    context.StartGroup(valuePair.Key);
                    foreach (StatPageItemViewLogical statPageItemView in valuePair.Value)
                    {
                        context.AppendKeyValue(
                            statPageItemView.StatPageItem.IdInPage.ToString(),
                            string.Format("Position = {0}, Content = {1}", statPageItemView.Margin, statPageItemView.StatPageItem.Content)
                            );
                    }
                }
                // One log entry lists every group with each item's id, margin and content.
                _Session.LogCustomContext("Visible StatPageItems", LogEntryType.Text, context);

                // Stats-table contents are then logged separately for each player in the hand.
                _HudData.Hand.Players.ForEach(LogVisibleStatTablesForPlayer);

            }
        }

        /// <summary>
        /// Dumps the cell text of every stats-table panel whose alias key includes this nickname,
        /// so a player inside an alias also sees that alias's tables.
        /// </summary>
        private void LogVisibleStatTablesForPlayer(PlayerInHand player)
        {
            var stPageItemViews = Children.OfType<StatPageItemViewLogical>()
                .Where(x => x.PlayerAliasKey.ContainsPlayerUncached(player.Nickname) && x.StatPageItem.Content is StatsTable);

            using (DataViewerContext dvContext = new DataViewerContext())
            {
                foreach (StatPageItemViewLogical stPageItemView in stPageItemViews)
                {
                    dvContext.AppendLine("*****" + stPageItemView.StatPageItem.IdInPage + "*******");
                    // Panels whose content is a StatsTable are expected to host a
                    // StatsTableViewLogical as their first child.
                    dvContext.AppendText(((StatsTableViewLogical)stPageItemView.FirstChild).GetCellsString());
                    dvContext.AppendLine(" ");
                    dvContext.AppendLine(" ");
                }
                // One entry is logged per player, even when no stats tables were found.
                _Session.LogCustomContext("VisibleStatsTables[" + player.Nickname + "]", LogEntryType.Text, dvContext);
            }
        }
        #endregion

    }
}
