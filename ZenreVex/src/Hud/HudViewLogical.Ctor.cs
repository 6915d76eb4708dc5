using System;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Entities;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The HUD of one table for one hand: the HUD menu, and for each player the stat page items of
    /// the HUD profile that his display options let through, placed at his seat turned so the hero
    /// sits on the preferred seat; the last showdown when there is one.
    /// </summary>
    public partial class HudViewLogical
    {
        public HudViewLogical(HudData hudData, HudTableArea hudArea, ISwitchProfileDialogObserver iSwitchProfileDialogObserver)
        {
            var hand = hudData.Hand;
            // Both the current and the last HUD data start as the given data.
            _HudData = _LastHudData = hudData;
            _HudArea = hudArea;
            // Without a table HUD manager the general HUD log is used.
            _Session = hudData.TableHudManager?.Log ?? LogSessions.Hud;
            _TablesPsdCache = Workflow.Get<TablesPsdCache>();
            _PlayerNotesProvider = Workflow.Get<PlayerNotesProvider>();
            _PreflopChartsDetectionManager = Workflow.Get<PreflopChartsDetectionManager>();
            _NoteGroups = Workflow.Get<QuickNotesService>().NoteGroups;
            _HeroIdProvider = new HeroIdProvider();
            DisplayDataChangedEventAggregator = new DisplayDataChangedEventAggregator();
            PlayerStacksizeDataChangedEventAggregator = new PlayerStacksizeDataChangedEventAggregator();
            // The seat offset for the preferred-seat player, the table size and the room.
            Offset = ConfigRooms.I.GetSeatsOffset(hudData.PlayerOnPrefferedSeat, hand.TableSize, hand.Room);

            // With no license answer the subscription is null, and preflop charts then stay
            // restricted.
            var subscription = LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor);
            // The shared context that each player's context is built from. HeroId is 0 when no
            // hero is configured, and the replayer always counts as dynamic.
            _DataProvidingParams = new StatisticsViewContext
            {
                IsHud = true,
                IsAnonimousTable = hand.IsAnonimousTable,
                IsLive = hand.IsLive,
                IsReplayer = hudData.HandSource == HandSources.Replayer,
                IsDynamicHudEnabled = hand.IsDynamic || hudData.HandSource == HandSources.Replayer,
                IsPreflopChartsRestricted = !(subscription?.IsSymmetric ?? false),
                HeroId = hand.HeroPlayerByConfig == null ? (byte)0 : _HeroIdProvider.GetHeroId(hand.HeroPlayerByConfig.ToNicknameRoom(hand.Room)),
                HeroPlayer = hand.HeroPlayerByConfig?.ToNicknameRoom(hand.Room) ?? default(NicknameRoom),
                TableHudManager = hudData.TableHudManager,
                NoteGroups = _NoteGroups,
                DisplayDataEventAggregator = DisplayDataChangedEventAggregator,
                PlayerStacksizeDataChangedEventAggregator = PlayerStacksizeDataChangedEventAggregator
            };

            // The menu sits at the delta helper's position for the room, table size and game type,
            // scaled to the prescaled client area and gaps.
            var menuParams = new HudDeltaParams(hand.Room, hand.TableSize, hudData.GameType, 0, Guid.Empty, _DataProvidingParams.IsReplayer);
            var menuPosition = HudDeltaHelper.GetPosition(menuParams, hudArea.PrescaledClientAreaSize, hudArea.PrescaledGapX, hudArea.PrescaledGapY);
            AddLogicalChild(new HudMenuLogical(_DataProvidingParams)
            {
                GameType = hudData.GameTypeOption,
                HudProfileId = hudData.HudProfile.Id,
                ISwitchProfileDialogObserver = iSwitchProfileDialogObserver,
                HudDeltaParams = menuParams,
                TableHwnd = hudData.TableHwnd,
                IsReplayer = _DataProvidingParams.IsReplayer
            }.WithMargin(menuPosition.X, menuPosition.Y, 0, 0).AlignTopLeft());

            foreach (var player in hand.Players)
            {
                // The hero is the preferred-seat player, matched by nickname.
                var isHero = player.Nickname == hudData.PlayerOnPrefferedSeat?.Nickname;
                // Players without dynamic display data are never hidden for folding.
                var displayData = hudData.PlayerDynamicDisplayDatas?.FirstOrDefault(x => x.Player.Nickname == player.Nickname);
                // The hero-folded rule is ignored in the replayer, while the folded rule always
                // applies.
                if (displayData != null && (displayData.IsFolded && ConfigHudGeneral.I.HideHudIfFolded
                    || displayData.IsHeroFolded && ConfigHudGeneral.I.HideHudIfHeroFolded && !_DataProvidingParams.IsReplayer))
                    continue;

                var isTableStatsMode = hudData.IsInTableStatsMode(player.Nickname);
                var context = _DataProvidingParams.Clone().WithPlayer(player.ToNicknameRoom(hand.Room)).TableStatsMode(isTableStatsMode);
                context.IsHudOnHero = isHero;
                var data = GetStatisticsViewData(player, hudData, isTableStatsMode);

                // The items of all stat pages, flattened into one list and checked for each
                // player.
                foreach (var statPageItem in hudData.HudProfile.Popup.StatPages.SelectMany(x => x.StatPageItems).ToList())
                {
                    if (isHero && !statPageItem.ShowOnHero())
                        continue;
                    if (context.IsStatisticsProhibited && !statPageItem.ShouldBeShownIfStatisticsProhibited)
                        continue;
                    // Items without display options always pass this check. At hand start only the
                    // hand-start check applies. Later, both the initial options and the dynamic
                    // ones against displayData must hit.
                    if (statPageItem.DisplayOptions != null
                        && !(hand.IsInInitialState
                            ? DisplayOptionsHelper.HitsOnHandStart(hand, player, hudData.PlayerOnPrefferedSeat, statPageItem.DisplayOptions,
                                data.HandsCount, !data.IsReg, data.GameTypeStatData, statPageItem.ContentFilterId ?? 0)
                            : DisplayOptionsHelper.HitsInitialOptions(hand, player, hudData.PlayerOnPrefferedSeat, statPageItem.DisplayOptions,
                                data.HandsCount, !data.IsReg, data.GameTypeStatData, statPageItem.ContentFilterId ?? 0)
                              && DisplayOptionsHelper.HitsDynamicOptions(statPageItem.DisplayOptions, displayData)))
                        continue;

                    AddStatPageItem(statPageItem, player, hudData, data, context);
                }
            }

            // A pending showdown is shown at once.
            if (hudData.ShowdownHudInfo != null)
                HandleShowdownHudInfoChanged(hudData.ShowdownHudInfo);
            // Set only after every child has been added.
            RequiresUpdate = true;
        }
    }
}
