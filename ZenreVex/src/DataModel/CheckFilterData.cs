using System.Collections.Generic;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The result of checking one player's hand against one filter; StatData.Update adds it to the stat.
    /// </summary>
    public class CheckFilterData
    {
        public Hand Hand;
        public PlayerInHand PlayerInHand;
        public Filter Filter;
        public short FilterShortId;
        public bool IsPreflopFilter;

        public HitCaseOpp HitCaseOpp = new HitCaseOpp();

        /// <summary>The player's action that the filter looks at; null when the situation never came up.</summary>
        public ActionInHand HitedAction;
        public ActionInHand NextHerosAction;
        public ActionInHand NextVillainsAction;
        public ActionTypes? LastHerosActionTypeInFilter;

        /// <summary>The hand was played against the hero HeroId.</summary>
        public bool IsVsHero;
        public byte HeroId;

        public double ActionProfit;
        public double AmountWon;

        public List<BetSizingCheckData> BetSizingData = new List<BetSizingCheckData>();

        /// <summary>Postflop diagram groups (FilterGroup ids) the hand falls into; null when none was checked.</summary>
        public List<int> HitedGroups;
        public List<ushort> HitedBoardGroups;

        public ActionTypes HitedActionType => HitedAction?.Type ?? ActionTypes.Unknown;
        public ActionTypes? NextHerosActionType => NextHerosAction?.Type;
        public ActionTypes? NextVillainsActionType => NextVillainsAction?.Type;
    }
}
