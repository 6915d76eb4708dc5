/*
 * Checks that actions follow seat order by position: preflop against a preflop-sorted list, and
 * each later street against a postflop-sorted list copied fresh per street. Players who fold or go
 * all in drop out of the rotation, and CheckAction requires each action to come from the position
 * right after the previous one, wrapping round to the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public class VerifyHandActionOrder:IVerifyHand
    {
        public void Verify(Hand hand)
        {
            var playersPositionsNonSittingOut = hand.Players.Where(x => !x.IsSittingOut && x.AmountToInvestIntoBlinds(hand) < x.InitialStacksize).Select(x => x.Position).ToList();

            var sortedPositionsLeftPostflop = playersPositionsNonSittingOut.ToList();
            // The postflop order depends on the active player count passed to the comparer.
            sortedPositionsLeftPostflop.SortBy(x => x, new PositionsPostflopComparer(hand.ActivePlayersCount));

            playersPositionsNonSittingOut.SortBy(x => x, new PositionsPreflopComparer());
            var playersPositionsLeftPreflop = playersPositionsNonSittingOut.ToList();

            ActionInHand lastPreflopAction = null;
            foreach (var action in hand.GetStreetData(Streets.Preflop).Actions)
            {
                if (!CheckAction(action.Position, lastPreflopAction?.Position, playersPositionsLeftPreflop, hand))
                {
                    throw new InvalidHandDataException($"Action {action} is out of order", hand);
                }

                // The previous actor is removed only after the current action is checked, because
                // CheckAction must still find the previous position in the list to get its index.
                if (lastPreflopAction != null && (lastPreflopAction.IsAllin || lastPreflopAction.Type == ActionTypes.Fold))
                {
                    playersPositionsLeftPreflop.Remove(lastPreflopAction.Position);
                }

                lastPreflopAction = action;

                if (!action.IsAllin && action.Type != ActionTypes.Fold)
                {
                    continue;
                }

                playersPositionsNonSittingOut.Remove(action.Position);
                // Folds and all-ins on any street take the position out of the rotation for all
                // later streets.
                sortedPositionsLeftPostflop.Remove(action.Position);
            }

            foreach (var streetData in hand.StreetDatas.Where(x => x.Street != Streets.Preflop))
            {
                // Each street starts again from the first position in the current postflop order.
                var playersPositionsLeftPostflop = sortedPositionsLeftPostflop.ToList();

                ActionInHand lastAction = null;
                foreach (var action in streetData.Actions)
                {
                    if (!CheckAction(action.Position, lastAction?.Position, playersPositionsLeftPostflop, hand))
                    {
                        throw new InvalidHandDataException($"Action {action} is out of order", hand);
                    }

                    if (lastAction != null && (lastAction.IsAllin || lastAction.Type == ActionTypes.Fold))
                    {
                        playersPositionsLeftPostflop.Remove(lastAction.Position);
                    }

                    lastAction = action;

                    if (!action.IsAllin && action.Type != ActionTypes.Fold)
                    {
                        continue;
                    }

                    sortedPositionsLeftPostflop.Remove(action.Position);
                }
            }
        }

        /// <summary>
        /// E.g. with list [A, B, C]: with no previous action A must act; after B, C must act; after
        /// C, A acts again. A position missing from the list throws.
        /// </summary>
        private bool CheckAction(Positions actionPosition, Positions? previousPosition, List<Positions> playersPositionsLeftGame, Hand hand)
        {
            if (previousPosition == null)
            {
                return playersPositionsLeftGame.First() == actionPosition;
            }

            // Wrapping from the last position back to the first lets the rotation continue once
            // everyone has acted.
            if (previousPosition.Value == playersPositionsLeftGame.Last())
            {
                return playersPositionsLeftGame.First() == actionPosition;
            }

            var positionIndex = playersPositionsLeftGame.IndexOf(actionPosition);
            var previousPositionIndex = playersPositionsLeftGame.IndexOf(previousPosition.Value);

            if (positionIndex == -1 || previousPositionIndex == -1)
            {
                throw new InvalidHandDataException("Positions set should contain previous and next positions", hand);
            }

            return positionIndex == previousPositionIndex + 1;

        }
    }
}
