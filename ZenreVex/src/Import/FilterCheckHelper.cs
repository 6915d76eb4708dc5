using System.Collections.Generic;
using System.Linq;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.Import
{
    /// <summary>
    /// The filter check: whether a filter's situation came up for a player in a hand (opportunity),
    /// whether he took the filter's action in it (case) and, with his cards known, where his hand fell.
    /// A filter asks, per street, for one of its rows of actions (the rows are alternatives); a row's
    /// actions are found in the street's actions in their order, others may come between. On the
    /// filter's last street the row's last player action is the one looked at: the player's next
    /// action after the actions before it is the hit action (opportunity), and the case when it is
    /// the action the filter describes (and the row's actions after it follow). The hand options and
    /// the hole cards (preflop range, hand-strength card) narrow the opportunities.
    /// </summary>
    public static class FilterCheckHelper
    {
        /// <summary>
        /// The tolerance for every double comparison here, so that amounts derived by division
        /// still meet range edges they equal.
        /// </summary>
        private const double Eps = 1e-5;

        /// <summary>
        /// The outcome of one row on the filter's last street: the hit action, whether it was a
        /// case, and the type of the row's target action.
        /// </summary>
        private class RowResult
        {
            public bool Case;
            public ActionInHand Hited;
            public ActionTypes? TargetType;
        }

        /// <summary>The check of the filter for the player; null when its situation did not come up for him.</summary>
        public static CheckFilterData Check(FilterCheckProxy filter, PlayerInHand player, List<FilterGroupProxy> groups, HandCheckContext c)
        {
            var hand = c.Hand;
            // Hand options and hole cards decide the check before any action is matched.
            if (!HitsHandOptions(filter.HandOptions, player, c) || !HitsHoleCards(filter, player, c))
                return null;
            // The player is in the hand when the filter's last street starts.
            if (c.StreetData(filter.LastStreet) == null || c.Actions.Any(x => x.Nickname == player.Nickname && x.Type == ActionTypes.Fold && x.Street < filter.LastStreet))
                return null;

            RowResult result = null;
            foreach (var options in filter.Filter.Streets)
            {
                // Every street the filter names must have been reached and must meet its street
                // details, even when all of its rows are empty.
                var street = c.StreetData(options.Street);
                if (street == null || !HitsStreetDetails(options.StreetDetails, street))
                    return null;
                // Empty rows are dropped, so a street with only empty rows asks for no actions.
                var rows = options.ActionRows.Where(x => x.Actions.Count > 0).Select(x => x.Actions).ToList();
                if (rows.Count == 0)
                    continue;
                var actions = c.StreetActions(options.Street);
                if (options.Street != filter.LastStreet)
                {
                    // Earlier streets need just one row found in full. Player-id bindings start
                    // empty on each street, so an id does not carry a player from one street to
                    // the next.
                    if (!rows.Any(r => Ends(r, 0, r.Count, actions, 0, player.Nickname, c, new Dictionary<int, string>()).Any()))
                        return null;
                    continue;
                }
                // A row with a case wins over rows that give only the opportunity. Ties keep the
                // filter's row order, since OrderByDescending is stable.
                result = rows.Select(r => CheckRow(r, actions, player.Nickname, c)).Where(x => x != null).OrderByDescending(x => x.Case).FirstOrDefault();
                if (result == null)
                    return null;
            }

            // With no rows on the last street, the hit action is the player's first action there,
            // or null when he did not act on it.
            var hited = result != null ? result.Hited : c.StreetActions(filter.LastStreet).FirstOrDefault(x => x.Nickname == player.Nickname);
            var data = new CheckFilterData
            {
                Hand = hand,
                PlayerInHand = player,
                Filter = filter.Filter,
                FilterShortId = filter.ShortId,
                IsPreflopFilter = filter.IsPreflopFilter,
                HitedAction = hited,
                LastHerosActionTypeInFilter = result?.TargetType,
                AmountWon = player.AmountWonInHand / hand.BBAmount
            };
            // Reaching this point is the opportunity. Without a last-street result it also counts
            // as a case, and the hit additionally needs his cards known.
            data.HitCaseOpp.Opp = true;
            data.HitCaseOpp.Case = result?.Case ?? true;
            data.HitCaseOpp.Hit = data.HitCaseOpp.Case && player.IsCardsKnown;

            if (hited != null)
            {
                // The actions after the hit one in the whole hand, including later streets.
                var after = c.Actions.Skip(c.Actions.IndexOf(hited) + 1).ToList();
                data.NextHerosAction = after.FirstOrDefault(x => x.Nickname == player.Nickname);
                // Folds are skipped when looking for the villains' reply.
                data.NextVillainsAction = after.FirstOrDefault(x => x.Nickname != player.Nickname && x.Type != ActionTypes.Fold);
                // What the action won or lost: the chips put in before it are gone whatever he does.
                data.ActionProfit = (player.AmountWonInHand + c.InvestedBefore[hited]) / hand.BBAmount;
                if (filter.Filter.BetSizing != null && !filter.Filter.BetSizing.DoNotCalculateBetSizingStats)
                    foreach (var option in filter.Filter.BetSizing.BetSizingOptions.Where(x => x.ActionType != ActionTypes.Check))
                    {
                        bool isCase = BetSizingHelper.ActionHitCase(hited, option, player);
                        if (isCase || BetSizingHelper.ActionHitOpp(hited, option, player, hand))
                            data.BetSizingData.Add(new BetSizingCheckData { Id = option.IdShort, Case = isCase, Opp = true, BetSizingOption = option });
                    }
            }

            // Hand-strength groups are examined only for a hit postflop filter, using the group
            // ids of the hand's game.
            if (!filter.IsPreflopFilter && data.HitCaseOpp.Hit)
                data.HitedGroups = (hand.IsOmaha ? filter.Filter.GetPostflopGroupsIdsOmaha() : filter.Filter.GetPostflopGroupsIdsHoldem())
                    .Where(id => groups.Any(g => g.FilterGroup.Id == id && c.Analyzer.HitsCase(g.FilterCheckProxy.Value.HandStrength, player.Nickname))).ToList();
            // Board groups need a board.
            if (filter.BoardGroups.Count > 0 && !string.IsNullOrEmpty(hand.Board))
                data.HitedBoardGroups = filter.BoardGroups.Where(g => c.Analyzer.HitsCase(g.FilterCheckProxy.Value.HandStrength, player.Nickname)).Select(g => g.ShortId).ToList();
            return data;
        }

        private static RowResult CheckRow(List<ActionInFilter> row, List<ActionInHand> actions, string player, HandCheckContext c)
        {
            // The target is the row's last player action. The actions before it set the situation,
            // and those after it must follow for a case.
            int target = row.FindLastIndex(x => x.IsPlayersAction);
            if (target < 0)
            {
                // Villains' actions only: the row is the situation, the player's next action the hit one.
                var match = Ends(row, 0, row.Count, actions, 0, player, c, new Dictionary<int, string>()).Select(x => (int?)x.Item1).FirstOrDefault();
                // Hited is null when the player did not act after the match, yet the row still
                // counts as a case.
                return match == null ? null : new RowResult { Case = true, Hited = actions.Skip(match.Value).FirstOrDefault(x => x.Nickname == player) };
            }

            RowResult result = null;
            // Each way of finding the actions before the target is tried, earliest first. The
            // first way that gives a case wins; otherwise the first opportunity found is kept.
            foreach (var (end, bound) in Ends(row, 0, target, actions, 0, player, c, new Dictionary<int, string>()))
            {
                // The player's next action after the situation is the hit one, whether or not it
                // has the target's type.
                int hited = actions.FindIndex(end, x => x.Nickname == player);
                if (hited < 0)
                    continue;
                var withTarget = Matches(row[target], actions[hited], player, c, bound);
                // The rest of the row is searched after the hit action, using the bindings the
                // target added.
                bool isCase = withTarget != null && Ends(row, target + 1, row.Count, actions, hited + 1, player, c, withTarget).Any();
                if (result == null || isCase)
                    result = new RowResult { Case = isCase, Hited = actions[hited], TargetType = row[target].Type };
                if (isCase)
                    break;
            }
            return result;
        }

        /// <summary>
        /// Every way the row's actions from..to-1 are found among the actions from start on: the index
        /// after the last one found and the players the filter's player ids stand for.
        /// </summary>
        private static IEnumerable<(int, Dictionary<int, string>)> Ends(List<ActionInFilter> row, int from, int to, List<ActionInHand> actions, int start,
            string player, HandCheckContext c, Dictionary<int, string> bound)
        {
            // An empty part is found exactly once, where the search starts, with the bindings
            // unchanged.
            if (from == to)
            {
                yield return (start, bound);
                yield break;
            }
            // The results are lazy, so callers using Any stop at the first way found instead of
            // enumerating every combination.
            for (int i = start; i < actions.Count; i++)
            {
                var withAction = Matches(row[from], actions[i], player, c, bound);
                if (withAction != null)
                    foreach (var end in Ends(row, from + 1, to, actions, i + 1, player, c, withAction))
                        yield return end;
            }
        }

        /// <summary>
        /// The filter's action describes the action: the bound player ids with the action's player
        /// (the same id is the same player, different ids different players); else null.
        /// </summary>
        private static Dictionary<int, string> Matches(ActionInFilter f, ActionInHand a, string player, HandCheckContext c, Dictionary<int, string> bound)
        {
            // The player's own actions match only the row's player actions, and villains' actions
            // match only the others.
            if (f.IsPlayersAction != (a.Nickname == player) || f.Type != a.Type || !f.Positions.Overlaps(a.Position)
                || !HitsParameters(f.OverlapHelper ?? f.PrepareToOverlapCheking().OverlapHelper, a, c) || !HitsStatRanges(f, a, c))
                return null;
            // Id 0 binds no one.
            if (f.PlayerId == 0)
                return bound;
            if (bound.TryGetValue(f.PlayerId, out var nickname))
                return nickname == a.Nickname ? bound : null;
            // A new dictionary leaves the bindings of other ways being tried untouched. A player
            // already bound to another id cannot take this one.
            return bound.ContainsValue(a.Nickname) ? null : new Dictionary<int, string>(bound) { [f.PlayerId] = a.Nickname };
        }

        /// <summary>
        /// No range asks nothing. With a range set, a missing value fails.
        /// </summary>
        private static bool In(Range range, double? value) => range == null || value.HasValue && range.Contains(value.Value, Eps);

        /// <summary>
        /// No flag asks nothing; otherwise the value must equal the flag.
        /// </summary>
        private static bool Is(bool? flag, bool value) => flag == null || flag.Value == value;

        /// <summary>What the player could have raised to (or bet), in the range's units, meets the range.</summary>
        private static bool Possible(Range range, Range possible, double unit, bool isPossible) =>
            range == null || isPossible && possible.Divide(unit).Intersect(range, Eps);

        /// <summary>Only the least amount of a possible bet is asked for: the player could have bet that much.</summary>
        private static bool PossibleBet(Range range, Range possible, double unit) => range == null || range.IsZeroToInf || possible.Right / unit >= range.Left - Eps;

        private static bool HitsParameters(ActionParametersHelper h, ActionInHand a, HandCheckContext c)
        {
            // Without a parameters helper, no parameter is asked.
            if (h == null)
                return true;
            var hand = c.Hand;
            var player = hand.FindPlayer(a.Nickname);
            var streetActions = c.StreetActions(a.Street);
            int index = streetActions.IndexOf(a);
            var before = streetActions.Take(index).ToList();
            var after = streetActions.Skip(index + 1).ToList();
            // Pot ratios use the street's initial pot, and stack is his stack before this action.
            double stack = c.StackBefore(a), bb = hand.BBAmount, m = hand.M, pot = c.StreetData(a.Street).InitialPot;
            double prev = a.PreviousNonFoldAction?.Amount ?? 0, toCall = a.AmountToCall;
            bool raisedBefore = before.Any(x => x.Type == ActionTypes.Raise || x.Type == ActionTypes.Bet);
            // A limp is a preflop call with no bet or raise before it on the street.
            bool isLimp = a.Street == Streets.Preflop && a.Type == ActionTypes.Call && !raisedBefore;
            // Villains not found among the hand's players are left out of the position checks.
            var villains = a.VillainsLeftInHand.Select(hand.FindPlayer).Where(x => x != null).ToList();
            // Every other player who put money in voluntarily anywhere in the hand, not only those
            // acting before this action.
            var vpiped = hand.Players.Where(x => x.DidVpip && x.Nickname != a.Nickname).ToList();
            string hero = c.HeroName;
            bool InPosition(Positions pos, Positions other) => pos.IsInPosition(other, hand.ActivePlayersCount, hand.HasStraddle);

            // Every condition whose range or flag is unset passes. A non-all-in raise is possible
            // when the least raise, less what he already put in on the street, is below his stack:
            // a raise to 6 with 2 in and a stack of 10 gives 4, which is below 10. The
            // fish-or-two-regs rule counts the acting player among the regs.
            return In(h.AmountInBBRange, a.AmountEffInBB) && In(h.AmountInMRange, a.AmountEffInM) && In(h.AmountToPotRange, a.AmountToPot)
                && In(h.AmountToInitialPotRange, a.AmountEff / pot) && In(h.AmountToPrevActionRange, a.AmountToPrevAction)
                && In(h.PotBeforeActionRange, a.PotBeforeAction / bb) && In(h.BetSizeToEffStackRange, a.AmountEff / a.EffStacksize)
                && In(h.StacksizeInBBRange, stack / bb) && In(h.StacksizeInMRange, stack / m) && In(h.StacksizeToInitPotRange, stack / pot)
                && In(h.EffStacksizeInBBRange, a.EffStacksizeInBB) && In(h.EffStacksizeInMRange, a.EffStacksizeInM)
                && In(h.EffStacksizeToInitPotRange, a.EffStacksize / pot) && In(h.EffStacksizeToPotRange, a.EffStacksize / a.EffPotBeforeAction)
                && In(h.EffStacksizeToPrevActionRange, a.EffStacksizeToPrevAction)
                && In(h.EffStacksizeAmongVpipedInBBRange, player.EffStackAmongVpipedOnFirstAction / bb)
                && In(h.EffStacksizeAmongVpipedInMRange, player.EffStackAmongVpipedOnFirstAction / m)
                && In(h.PlayersLeftInHandRange, a.VillainsLeftInHand.Count + 1)
                && In(h.PossibleCallRangeInBBRange, toCall / bb) && In(h.PossibleCallRangeInMRange, toCall / m)
                && In(h.PossibleCallRangeToPotRange, toCall / a.EffPotBeforeAction) && In(h.PossibleCallRangeToInitialPotRange, toCall / pot)
                && In(h.PossibleCallRangeToPrevActionRange, toCall / prev) && In(h.PossibleCallRangeToEffStacksizeRange, toCall / a.EffStacksize)
                && Possible(h.PossibleRaiseRangeInBBRange, a.PossibleRaiseAmountRange, bb, a.IsRaisePossible)
                && Possible(h.PossibleRaiseRangeInMRange, a.PossibleRaiseAmountRange, m, a.IsRaisePossible)
                && Possible(h.PossibleRaiseRangeToPotRange, a.PossibleRaiseAmountRange, a.EffPotBeforeAction, a.IsRaisePossible)
                && Possible(h.RangePossibleRaiseRangeToInitialPot, a.PossibleRaiseAmountRange, pot, a.IsRaisePossible)
                && Possible(h.PossibleRaiseRangeToPrevActionRange, a.PossibleRaiseAmountRange, prev, a.IsRaisePossible)
                && Possible(h.PossibleRaiseRangeToEffStacksizeRange, a.PossibleRaiseAmountRange, a.EffStacksize, a.IsRaisePossible)
                && PossibleBet(h.PossibleBetAmountInBBRange, a.PossibleBetAmountRange, bb) && PossibleBet(h.PossibleBetAmountInMRange, a.PossibleBetAmountRange, m)
                && PossibleBet(h.PossibleBetAmountToPotRange, a.PossibleBetAmountRange, a.EffPotBeforeAction)
                && PossibleBet(h.PossibleBetAmountToInitialPotRange, a.PossibleBetAmountRange, pot)
                && PossibleBet(h.PossibleBetAmountToPrevActionRange, a.PossibleBetAmountRange, prev)
                && Is(h.IsFirstNonFoldActionOnStreet, before.All(x => x.Type == ActionTypes.Fold))
                && Is(h.IsLastNonFoldActionOnStreet, after.All(x => x.Type == ActionTypes.Fold))
                && Is(h.IsFirstPlayersActionOnStreet, before.All(x => x.Nickname != a.Nickname))
                && Is(h.IsLastPlayersActionOnStreet, after.All(x => x.Nickname != a.Nickname))
                && Is(h.IsInPositionToEveryone, villains.All(x => InPosition(a.Position, x.Position)))
                && Is(h.IsOutOfPositionToEveryone, villains.All(x => InPosition(x.Position, a.Position)))
                && Is(h.IsInPositionPostflopToAllVpiped, vpiped.All(x => InPosition(a.Position, x.Position)))
                && Is(h.IsOutOfPositionPostflopToAllVpiped, vpiped.All(x => InPosition(x.Position, a.Position)))
                && Is(h.IsHeroByNickname, a.Nickname == hero) && Is(h.IsNotHeroByNickname, a.Nickname != hero)
                && Is(h.IsHeroLeftInHand, hero != null && (a.Nickname == hero || a.VillainsLeftInHand.Contains(hero)))
                && Is(h.OnlyAllin, a.IsAllin) && Is(h.ExcludeAllin, !a.IsAllin)
                && Is(h.IsReg, c.IsReg(a.Nickname)) && Is(h.IsFish, !c.IsReg(a.Nickname))
                && Is(h.IsFishOrAtLeast2RegsLeft, !c.IsReg(a.Nickname) || a.VillainsLeftInHand.Count(c.IsReg) + 1 >= 2)
                && Is(h.IsRaisePossible, a.IsRaisePossible)
                && Is(h.IsRaiseNotAllinPossible, a.IsRaisePossible && a.PossibleRaiseAmountRange.Left - c.StreetBetBefore[a] < stack - Eps)
                && Is(h.IsCallAllinPossible, toCall > Eps && toCall >= stack - Eps) && Is(h.IsCallNotAllinPossible, toCall > Eps && toCall < stack - Eps)
                && Is(h.IsFirstRaiseOnStreet, (a.Type == ActionTypes.Raise || a.Type == ActionTypes.Bet) && !raisedBefore)
                && Is(h.IsFirstRaiseOnStreetPossible, a.IsRaisePossible && !raisedBefore)
                && Is(h.PostedStraddle, player.PostedStraddle) && Is(h.NotPostedStraddle, !player.PostedStraddle)
                && Is(h.IsLimp, isLimp) && Is(h.IsNotLimp, !isLimp)
                && Is(h.HadLimpOpp, a.Street == Streets.Preflop && !raisedBefore && toCall > Eps);
        }

        /// <summary>
        /// The acting player's stats (or, when so set, those of each villain left in the hand) lie in
        /// the filter's stat ranges with enough opportunities.
        /// </summary>
        private static bool HitsStatRanges(ActionInFilter f, ActionInHand a, HandCheckContext c)
        {
            // No stat ranges means nothing is asked.
            if (f.StatRanges.Count == 0)
                return true;
            // With no villains left, ranges applied to them pass.
            var players = f.IsStatRangesAppliedToLeftVillains ? a.VillainsLeftInHand : new List<string> { a.Nickname };
            return players.All(nickname => f.StatRanges.All(range =>
            {
                // A missing lookup or a missing stat fails the range.
                var stat = c.StatLookup?.Invoke(nickname, range.FilterId);
                return stat != null && stat.Opportunities >= range.MinOpportuniesCount && In(range.Range, stat.StatValueDouble());
            }));
        }

        /// <summary>
        /// All-in players count toward the street's initial players.
        /// </summary>
        private static bool HitsStreetDetails(StreetDetails details, StreetData street) =>
            details == null || In(details.InitialPlayersCountRange, street.ActivePlayersCount + street.PlayersInAllinCount)
            && In(details.InitialPotRange, street.InitialPotInBB);

        /// <summary>The preflop range needs the player's hold'em cards; the hand-strength card is HandStrengthAnalyzer's.</summary>
        private static bool HitsHoleCards(FilterCheckProxy filter, PlayerInHand player, HandCheckContext c)
        {
            var hs = filter.Filter.HandStregth;
            if (hs != null && !hs.IsFullPreflopRange && hs.PreflopRange != null)
            {
                // Unknown hold'em cards fail a set preflop range, and so does a cell past the
                // range's end.
                int? cell = player.PocketCardsHoldem?.GetPreflopCellNmb();
                if (cell == null || cell >= hs.PreflopRange.Length || !hs.PreflopRange[cell.Value])
                    return false;
            }
            // The hand-strength card is checked even after the preflop range passes.
            return c.Analyzer.HitsCase(filter.HandStrength, player.Nickname);
        }

        /// <summary>Ante in big blinds; the hidden ranges limit the big blind (cash) and the buy-in (tournaments).</summary>
        private static bool HitsHandOptions(HandOptionsParametersOverlayHelper o, PlayerInHand player, HandCheckContext c)
        {
            var hand = c.Hand;
            var hero = hand.HeroPlayerByConfig;
            // A blind that no player holds is null, and both Fish and Reg are false for it.
            var sb = hand.Players.FirstOrDefault(x => x.Position == Positions.SB);
            var bb = hand.Players.FirstOrDefault(x => x.Position == Positions.BB);
            var straddle = hand.PlayerOnStraddle;
            bool Fish(PlayerInHand x) => x != null && !c.IsReg(x.Nickname);
            bool Reg(PlayerInHand x) => x != null && c.IsReg(x.Nickname);

            // Tournaments use the buy-in hidden range and cash games the big-blind one. A
            // tournament without TournamentInfo fails a set buy-in range.
            return In(o.BigBlindRange, hand.BBAmount) && In(o.ChipsumRange, hand.Chipsum) && In(o.PlayersInHandRange, hand.ActivePlayersCount)
                && In(o.AnteRange, hand.AnteInBb)
                && Is(o.HeroOnBB, hero != null && hero == bb) && Is(o.HeroOnSB, hero != null && hero == sb)
                && Is(o.HeroOnSbOrBB, hero != null && (hero == sb || hero == bb)) && Is(o.IsHeroOnStraddle, hero != null && hero == straddle)
                && Is(o.IsFishOnBB, Fish(bb)) && Is(o.IsFishOnSB, Fish(sb)) && Is(o.IsFishOnSBorBB, Fish(sb) || Fish(bb))
                && Is(o.IsRegsOnBlinds, Reg(sb) && Reg(bb))
                && Is(o.IsSomebodyPostedBlindsOutOfQueue, hand.Players.Any(x => x.PostedSmallBlindOutOfQueue || x.PostedBigBlindOutOfQueue))
                && Is(o.HasStraddle, hand.HasStraddle) && Is(o.HasNoStraddle, !hand.HasStraddle)
                && Is(o.IsFishOnStraddle, Fish(straddle)) && Is(o.IsRegOnStraddle, Reg(straddle))
                && Is(o.IsZoom, hand.IsZoom) && Is(o.IsOmaha, hand.IsOmaha) && Is(o.IsHoldem, !hand.IsOmaha)
                && (hand.IsTourney ? In(o.BuyInHiddenRange, hand.TournamentInfo?.BuyIn) : In(o.BBHiddenRange, hand.BBAmount))
                && (o.PlayersPosition == null || o.PlayersPosition.Value.Intersect(player.Position));
        }
    }
}
