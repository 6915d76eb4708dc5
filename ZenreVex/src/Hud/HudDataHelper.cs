using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    public static class HudDataHelper
    {
        /// <summary>
        /// HUD data for the start of a hand (a new hand at the table, an auto-imported hand, a hand
        /// opened in the replayer). Null when no HUD profile is set up for the hand's game type.
        /// </summary>
        public static HudData GetHudDataOnHandStart(Hand hand, HandSources handSource, PlayerInHand playerOnPrefferedSeat, SessionAdvanced log,
            List<string> playersInTableStatsMode, Dictionary<string, List<int>> hitedDisplayFilters, IReplayerViewModel replayerViewModel) =>
            GetHudData(hand, handSource, playerOnPrefferedSeat, log, playersInTableStatsMode, hitedDisplayFilters, replayerViewModel, true);

        /// <summary>HUD data for a hand after an action or a deal. Null as for GetHudDataOnHandStart.</summary>
        public static HudData GetHudDataOnActionInHand(Hand hand, HandSources handSource, PlayerInHand playerOnPrefferedSeat, SessionAdvanced log,
            List<string> playersInTableStatsMode, Dictionary<string, List<int>> hitedDisplayFilters, IReplayerViewModel replayerViewModel) =>
            GetHudData(hand, handSource, playerOnPrefferedSeat, log, playersInTableStatsMode, hitedDisplayFilters, replayerViewModel, false);

        /// <summary>
        /// The game type's HUD profile, else the first HUD profile there is. hitedDisplayFilters holds,
        /// by nickname, the display-option filters the player's actions in the hand hit; null: they
        /// are worked out here.
        /// </summary>
        private static HudData GetHudData(Hand hand, HandSources handSource, PlayerInHand playerOnPrefferedSeat, SessionAdvanced log,
            List<string> playersInTableStatsMode, Dictionary<string, List<int>> hitedDisplayFilters, IReplayerViewModel replayerViewModel, bool isInitialHandState)
        {
            var gameTypeOption = hand.GameTypeOption ?? GameTypeOption.Unrecognized;
            var profile = gameTypeOption.HudProfileId.GetEntity<HudProfile>() ?? Workflow.Get<Repository<HudProfile>>()?.ListObjects.FirstOrDefault();
            if (profile == null)
            {
                log?.LogWarning($"No HUD profile for hand #{hand.GameNumber} ({gameTypeOption.GameType})");
                return null;
            }

            hitedDisplayFilters = hitedDisplayFilters ?? GetHitedDisplayFilters(hand, profile);
            return new HudData
            {
                Hand = hand,
                TableHwnd = hand.TableHwnd,
                HandSource = handSource,
                IsInitialHandState = isInitialHandState,
                PlayerOnPrefferedSeat = playerOnPrefferedSeat,
                PlayersInTableStatsMode = playersInTableStatsMode ?? new List<string>(),
                ReplayerViewModel = replayerViewModel,
                GameTypeOption = gameTypeOption,
                HudProfile = profile,
                HudPopupProxy = profile.Popup,
                PlayerDynamicDisplayDatas = hand.Players.Select(x => PlayerDynamicDisplayDataHelper.GetData(hand, x,
                    hitedDisplayFilters != null && hitedDisplayFilters.TryGetValue(x.Nickname, out var hits) ? hits : null)).ToList()
            };
        }

        /// <summary>
        /// By nickname, the filters of the profile's display options (items' and cells') whose action
        /// the player took in the hand (the filter check's case); null when there are none to check.
        /// </summary>
        public static Dictionary<string, List<int>> GetHitedDisplayFilters(Hand hand, HudProfile profile)
        {
            var filters = profile.Popup.GetAllStatPageItems().Select(x => x.DisplayOptions)
                .Concat(profile.Popup.GetAllCells().Select(x => x.DisplayOptions)).Where(x => x != null)
                .SelectMany(x => x.FiltersToHit.Concat(x.ExcludingFilters)).Distinct().GetEntities()
                .Select((x, i) => new FilterCheckProxy(x, (short)(i + 1))).ToList();
            if (filters.Count == 0)
                return null;
            return new BuildStatsDataHelper(null, Workflow.Get<PsdCache>()).GetBuildStatsHandData(hand, new List<FilterGroupProxy>(), filters)?.PlayerDatas
                .ToDictionary(x => x.Player.Nickname, x => x.FilterDatas.Where(f => f.Value.HitCaseOpp.Case).Select(f => f.Key).ToList());
        }
    }
}
