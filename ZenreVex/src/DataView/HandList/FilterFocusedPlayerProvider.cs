using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView.HandList
{
    /// <summary>
    /// The player who came to the filter's situation in the hand (who hit it, when asked), with
    /// the hit action and the pocket-hand cell given; else the fallback provider's player.
    /// </summary>
    public class FilterFocusedPlayerProvider : IFocusedPlayerProvider
    {
        private readonly Filter filter;
        private readonly bool onlyHit;
        private readonly ActionTypes? hitAction;
        private readonly int? cellNmb;
        private readonly IFocusedPlayerProvider fallback;

        public FilterFocusedPlayerProvider(Filter filter, bool onlyHit, ActionTypes? hitAction, int? cellNmb, IFocusedPlayerProvider fallback)
        {
            this.filter = filter;
            this.onlyHit = onlyHit;
            this.hitAction = hitAction;
            this.cellNmb = cellNmb;
            this.fallback = fallback;
        }

        public PlayerInHand GetFocusedPlayer(Hand hand)
        {
            if (filter != null)
            {
                // The hand's filter data is built for this one filter alone, with no groups.
                var data = new BuildStatsDataHelper(new HeroIdProvider(), Workflow.Get<PsdCache>())
                    .GetBuildStatsHandData(hand, new List<FilterGroupProxy>(), new List<FilterCheckProxy> { new FilterCheckProxy(filter, 1) });
                // This takes the first player, in data order, who had the filter's opportunity.
                // When asked, he must also have hit it with the given action. The cell test
                // applies only to players with exactly two known cards.
                var found = data?.PlayerDatas.SelectMany(x => x.FilterDatas.Values)
                    .FirstOrDefault(x => x.HitCaseOpp.Opp && (!onlyHit || x.HitCaseOpp.Case)
                        && (hitAction == null || x.HitedAction?.Type == hitAction)
                        && (cellNmb == null || x.PlayerInHand.ListCards?.Count == 2 && PreflopDiagramHelper.GetCellNmb(x.PlayerInHand.ListCards.AggregateToStr("")) == cellNmb));
                if (found != null)
                    return found.PlayerInHand;
            }
            // Used when there is no filter, no data or no match. With no fallback, the result is
            // null.
            return fallback?.GetFocusedPlayer(hand);
        }
    }
}
