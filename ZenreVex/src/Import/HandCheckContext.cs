using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// A processed hand made ready for the filter check: its actions in order (posts left out) with
    /// the chips the acting player had put in before each, and the hand-strength masks of its players.
    /// </summary>
    public class HandCheckContext
    {
        public readonly Hand Hand;
        public readonly HandStrengthAnalyzer Analyzer;
        public readonly List<ActionInHand> Actions = new List<ActionInHand>();
        /// <summary>Chips the acting player had put in the pot before the action: in the hand, on the street.</summary>
        public readonly Dictionary<ActionInHand, double> InvestedBefore = new Dictionary<ActionInHand, double>();
        public readonly Dictionary<ActionInHand, double> StreetBetBefore = new Dictionary<ActionInHand, double>();
        /// <summary>A player's stat of a filter (nickname, filter id) for the actions' stat ranges; null when unknown.</summary>
        public Func<string, int, StatData> StatLookup;

        private readonly Dictionary<Streets, List<ActionInHand>> _streetActions = new Dictionary<Streets, List<ActionInHand>>();

        public HandCheckContext(Hand hand)
        {
            Hand = hand;
            Analyzer = new HandStrengthAnalyzer(hand);
            var invested = hand.Players.ToDictionary(x => x.Nickname, x => x.DeadMoneyPosted + x.BlindPosted);
            foreach (var street in hand.StreetDatas)
            {
                var streetBet = hand.Players.ToDictionary(x => x.Nickname, x => street.Street == Streets.Preflop ? x.BlindPosted : 0);
                _streetActions[street.Street] = new List<ActionInHand>();
                foreach (var action in street.Actions)
                {
                    if (action.Type != ActionTypes.Post)
                    {
                        InvestedBefore[action] = invested[action.Nickname];
                        StreetBetBefore[action] = streetBet[action.Nickname];
                        Actions.Add(action);
                        _streetActions[street.Street].Add(action);
                    }
                    invested[action.Nickname] += action.AmountInvestedByAction;
                    streetBet[action.Nickname] += action.AmountInvestedByAction;
                }
            }
        }

        public List<ActionInHand> StreetActions(Streets street) => _streetActions.TryGetValue(street, out var actions) ? actions : new List<ActionInHand>();

        public StreetData StreetData(Streets street) => Hand.StreetDatas.FirstOrDefault(x => x.Street == street);

        public double StackBefore(ActionInHand action) => Hand.FindPlayer(action.Nickname).InitialStacksize - InvestedBefore[action];

        public bool IsReg(string nickname) => Hand.DicNickname_IsReg.TryGetValue(nickname, out var isReg) && isReg;

        public string HeroName => Hand.HeroPlayerByConfig?.Nickname;
    }
}
