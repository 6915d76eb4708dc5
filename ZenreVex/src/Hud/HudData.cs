using System.Collections.Generic;
using System.Linq;
using Gurock.SmartInspect;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;

namespace ZenreVex.Hud
{
    /// <summary>
    /// What one table's HUD shows for one state of a hand: the hand, where it comes from, the HUD
    /// profile of its game type, what each player has done so far, the players whose statistics
    /// are the table's own, and the last showdown.
    /// </summary>
    public class HudData
    {
        public Hand Hand;
        public IntPtr TableHwnd;
        public HandSources HandSource;
        public TableHudManager TableHudManager;
        public ShowdownHudInfo ShowdownHudInfo;
        public List<string> PlayersInTableStatsMode = new List<string>();
        /// <summary>Built for the start of the hand rather than for its last action.</summary>
        public bool IsInitialHandState;
        /// <summary>The player whose seat the HUD is turned to (the hero's).</summary>
        public PlayerInHand PlayerOnPrefferedSeat;
        public IReplayerViewModel ReplayerViewModel;
        public GameTypeOption GameTypeOption;
        public HudProfile HudProfile;
        public Popup HudPopupProxy;
        public List<PlayerDynamicDisplayData> PlayerDynamicDisplayDatas = new List<PlayerDynamicDisplayData>();

        public GameType GameType => GameTypeOption?.GameType;

        public bool IsInTableStatsMode(string nickname) => PlayersInTableStatsMode != null && PlayersInTableStatsMode.Contains(nickname);

        public void LogPlayerDynamicDisplayDatas(Session session)
        {
            if (!session.IsOn() || PlayerDynamicDisplayDatas == null)
                return;
            session.LogMessage($"Dynamic display data of hand #{Hand?.GameNumber}:\n" + string.Join("\n", PlayerDynamicDisplayDatas.Select(x =>
                $"{x.Player.Nickname}: {x.CurrentStreet}, left {x.PlayersLeftCount}{(x.IsFolded ? ", folded" : null)}{(x.IsHeroFolded ? ", hero folded" : null)}" +
                $"{(x.OpenRaisedPreflop ? ", open raised" : null)}{(x.CalledOpenRaisePreflop ? ", called open raise" : null)}{(x.Did3betPreflop ? ", 3bet" : null)}" +
                $"{(x.Called3betPreflop ? ", called 3bet" : null)}{(x.IsHeadsUpOnFlop ? ", HU on flop" : null)}, eff {x.EffStackOnFirstActionInBB}bb" +
                $"{(x.HitedDisplayFiltersIds.Count > 0 ? ", filters " + string.Join(",", x.HitedDisplayFiltersIds) : null)}")));
        }
    }
}
