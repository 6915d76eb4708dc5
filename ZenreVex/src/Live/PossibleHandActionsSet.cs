/*
 * Holds the candidate actions for one player's move and narrows them by comparing that player's
 * current live state with the next observed hand frame. Shrink drops candidates that
 * IsActionPossible rejects and pins the surviving ranged amounts to the chips actually invested.
 * ShrinkStrict instead keeps only the candidate FindMostProbableAction selects. IsActionPossible
 * also tightens a candidate's ranges as it checks it, so ranges can change even on candidates that
 * end up rejected. Once IsDefined holds, GetDefinedAction turns the single remaining candidate
 * into an ActionLive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;
using JalriVo;

namespace ZenreVex.Live
{
    public class PossibleHandActionsSet
    {
        public List<PossibleHandAction> PossibleActions = new List<PossibleHandAction>();

        /// <summary>
        /// True only when exactly one candidate remains and both its amount ranges have narrowed to
        /// almost a point.
        /// </summary>
        public bool IsDefined
        {
            get
            {
                return PossibleActions.Count == 1 && PossibleActions[0].AmountOnRange.IsAlmostPoint &&
                       PossibleActions[0].AmountToRange.IsAlmostPoint;
            }
        }

        public void Shrink(PlayerStateLive playerState, HandFrame nextFrame, Streets currentStateStreet, HandStateLive handState)
        {
            PlayerFrame playerNextFrame;

            playerNextFrame = nextFrame.FindPlayerFrame(playerState.SeatNmb);
            if (playerNextFrame == null)
                throw new InvalidHandLiveDataException("Can't find next player frame");

            // Chips that left the stack between the two states: a stack of 100 with 70 in the next
            // frame gives 30.
            double amountInvested = playerState.Stacksize - playerNextFrame.StacksizeExceptPotWon;

            // Iterates over a copy because candidates are removed from the live list inside the
            // loop.
            foreach (var action in PossibleActions.ToList())
            {
                if (!IsActionPossible(playerState, action, playerNextFrame, handState, nextFrame))
                {
                    PossibleActions.Remove(action);
                    continue;
                }

                // A candidate whose amounts are already points keeps them; any other survivor is
                // overwritten with the observed amounts.
                if (action.AmountOnRange.IsAlmostPoint && action.AmountToRange.IsAlmostPoint)
                    continue;

                action.AmountOnRange = Range.FromPoint(amountInvested.Rounded(2));
                // The amount-to value adds the bet already in front of the player: a bet of 10
                // plus 30 invested gives 40.
                action.AmountToRange = Range.FromPoint((playerState.BetAmount + amountInvested).Rounded(2));
            }
        }

        public void ShrinkStrict(PlayerStateLive playerState, HandFrame nextFrame, Streets currentStateStreet, HandStateLive handState)
        {
            PossibleHandAction mostProbableAction;

            PlayerFrame playerNextFrame = nextFrame.FindPlayerFrame(playerState.SeatNmb);
            if (playerNextFrame == null)
                throw new InvalidHandLiveDataException("Can't find next player frame");

            mostProbableAction = FindMostProbableAction(playerState, PossibleActions, playerNextFrame, handState, nextFrame);
            // Null only comes back for an empty list, in which case nothing changes.
            if (mostProbableAction == null)
                return;

            PossibleActions.Remove(x => x != mostProbableAction);

            double amountInvested = playerState.Stacksize - playerNextFrame.StacksizeExceptPotWon;

            // Only the chosen candidate is pinned, and only when its ranges are not already
            // points.
            if (mostProbableAction.AmountOnRange.IsAlmostPoint && mostProbableAction.AmountToRange.IsAlmostPoint)
                return;

            mostProbableAction.AmountOnRange = Range.FromPoint(amountInvested.Rounded(2));
            mostProbableAction.AmountToRange = Range.FromPoint((playerState.BetAmount + amountInvested).Rounded(2));
        }

        public PossibleHandAction FindMostProbableAction(PlayerStateLive playerState, List<PossibleHandAction> possibleActions, PlayerFrame playerNextFrame, HandStateLive handState, HandFrame nextHandFrame)
        {
            double amountInvested = playerState.Stacksize - playerNextFrame.StacksizeExceptPotWon;

            // Preference order: type and invested amount both match within 1e-05, then either one
            // matches, then the first candidate, then null for an empty list.
            foreach (var possibleAction in possibleActions)
            {
                if (possibleAction.Type == playerNextFrame.LastActionType &&
                    possibleAction.AmountOnRange.Contains(amountInvested, 1e-05))
                    return possibleAction;
            }

            return possibleActions.FirstOrDefault(x => x.Type == playerNextFrame.LastActionType || x.AmountOnRange.Contains(amountInvested, 1e-05)) ?? possibleActions.FirstOrDefault();
        }

        private bool IsActionPossible(PlayerStateLive playerState, PossibleHandAction action, PlayerFrame playerNextFrame, HandStateLive handState, HandFrame nextFrame)
        {
            double amountInvested = playerState.Stacksize - playerNextFrame.StacksizeExceptPotWon;
            // Rejects a candidate whose smallest possible amount exceeds what was invested;
            // otherwise caps its upper bound at the invested amount.
            if (action.AmountOnRange.Left.IsGreater(amountInvested, 1e-05))
                return false;

            action.AmountOnRange.Right = Math.Min(action.AmountOnRange.Right, amountInvested);

            // A fold is possible only if the next frame shows a fold.
            if (action.Type == ActionTypes.Fold && playerNextFrame.LastActionType != ActionTypes.Fold)
                return false;

            if (handState.Street != nextFrame.StreetFrame.Street)
            {
                // On a street change, the bet already made on the new street is subtracted: 50
                // invested with a next-frame bet of 20 leaves 30 put in on the old street.
                double amountBeforeNextStreet = amountInvested - playerNextFrame.BetAmount;
                if (action.AmountOnRange.Left.IsGreater(amountBeforeNextStreet, 1e-05))
                    return false;

                action.AmountOnRange.Right = Math.Min(action.AmountOnRange.Right, amountBeforeNextStreet);

                // If the next frame is more than one street ahead, no further checks apply.
                if (nextFrame.StreetFrame.Street != handState.Street.NextStreet())
                    return true;

                if (action.Type != playerNextFrame.LastActionType &&
                    !playerNextFrame.LastAction.IsGuessedFromPreviousKnownState &&
                    !playerNextFrame.LastActionOnStreetType.HasValue &&
                    (playerNextFrame.LastActionType == ActionTypes.Check || playerNextFrame.LastActionType == ActionTypes.Bet))
                    return false;

                return true;
            }

            // From here both states are on the same street.
            if (playerState.LastActionOnStreet.HasValue &&
                (playerNextFrame.LastActionOnStreetType == ActionTypes.Check || playerNextFrame.LastActionOnStreetType == ActionTypes.Bet))
                return false;

            if (action.Type == playerNextFrame.LastActionType)
                return true;

            // With nothing invested, only a candidate whose type matches the observed action
            // survives.
            if (amountInvested.IsAlmostZero(1e-05))
                return false;

            if (playerNextFrame.LastActionType == ActionTypes.Bet || playerNextFrame.LastActionType == ActionTypes.Check)
                return false;

            // Rejects while any unfolded player in the next frame has no action on this street
            // yet.
            if (nextFrame.PlayerFrames.Any(x => !x.IsFolded && !x.LastActionOnStreetType.HasValue))
                return false;

            // Any other candidate must fit in half the invested amount: 30 invested caps it at 15.
            if (action.AmountOnRange.Left.IsGreater(amountInvested / 2, 1e-05))
                return false;

            action.AmountOnRange.Right = Math.Min(action.AmountOnRange.Right, amountInvested / 2);

            if (action.Type == ActionTypes.Call && handState.Street != Streets.Preflop &&
                handState.PlayersStatesSet.ActivePlayersCount == 2)
                return false;

            if (action.Type == ActionTypes.Call && playerNextFrame.LastActionType == ActionTypes.Raise)
            {
                // After an observed raise, a call candidate is limited to a third of the raise
                // increment: a next bet of 90 over a current 30 gives 20.
                var minAmount = (playerNextFrame.BetAmount - playerState.BetAmount) / 3;
                if (action.AmountOnRange.Left.IsGreater(minAmount, 1e-05))
                    return false;

                action.AmountOnRange.Right = Math.Min(action.AmountOnRange.Right, minAmount);
            }

            // No later non-folded player means no one this move could be responding to, so the
            // candidate is rejected.
            PlayerFrame lastRaiser = GetLastRaiser(playerState.PlayerInfo, handState, nextFrame);
            if (lastRaiser == null)
                return false;

            PlayerStateLive lastRaiserState = handState.PlayersStatesSet.GetPlayerState(lastRaiser.Player.SeatNmb);

            if (action.Type == ActionTypes.Check &&
                (lastRaiser.LastActionType == ActionTypes.Raise || lastRaiser.LastActionType == ActionTypes.Call))
                return false;

            if (action.Type == ActionTypes.Check && lastRaiser.LastActionType == lastRaiserState.LastAction)
                return false;

            if (action.Type == ActionTypes.Bet || action.Type == ActionTypes.Call || action.Type == ActionTypes.Raise)
            {
                // If the later player's bet has not changed since the current state, a bet, call
                // or raise is rejected.
                if (handState.PlayersStatesSet.GetPlayerState(lastRaiser.Player.SeatNmb).BetAmount.IsAlmostEqual(lastRaiser.BetAmount, 1e-06))
                    return false;
            }

            if (lastRaiser.LastActionType == ActionTypes.Call)
            {
                // Minimum is the gap to the later player's bet, limited by the stack: a bet of 40
                // against 10 with a stack of 100 gives 30, and the amount-to floor becomes 40.
                var minBet = Math.Min(playerState.Stacksize, lastRaiser.BetAmount - playerState.BetAmount);
                if (action.AmountOnRange.Right.IsLess(minBet, 1e-05))
                    return false;

                action.AmountOnRange.Left = minBet;
                action.AmountToRange.Left = lastRaiser.BetAmount;
            }

            if (lastRaiser.LastActionType == ActionTypes.Raise &&
                action.AmountToRange.Left.IsGreater(lastRaiser.BetAmount - action.AmountOnRange.Left, 1e-05))
                return false;

            return true;
        }

        /// <summary>
        /// Walks players in the order EnumeratePlayersToActAfter gives and returns the first one
        /// whose next frame is not a fold. It stops without a result on reaching the given player
        /// again.
        /// </summary>
        private PlayerFrame GetLastRaiser(PlayerInfo player, HandStateLive currentState, HandFrame nextState)
        {
            PlayerFrame playerNextFrame;
            ActionTypes? playerLastActionType;

            foreach (var playerState in currentState.PlayersStatesSet.EnumeratePlayersToActAfter(player))
            {
                playerNextFrame = nextState.GetPlayerFrame(playerState.SeatNmb);
                playerLastActionType = playerNextFrame.LastActionType;
                if (playerLastActionType != ActionTypes.Fold && !playerNextFrame.Player.IsSame(player))
                {
                    return playerNextFrame;
                }

                if (!playerNextFrame.Player.IsSame(player))
                    continue;
                else
                    break;
            }

            return null;
        }

        /// <summary>
        /// A raise reports its total amount-to value; every other type reports the amount put in.
        /// </summary>
        public JalriVo.ActionLive GetDefinedAction()
        {
            if (!IsDefined)
                throw new InvalidOperationException("Action is not defined");

            var action = PossibleActions[0];
            return new JalriVo.ActionLive
            {
                Type = action.Type.ToActionType(),
                SeatNmb = action.PlayerInfo.SeatNmb,
                Amount = action.Type == ActionTypes.Raise ? action.AmountToRange.Left : action.AmountOnRange.Left,
            };
        }

        /// <summary>
        /// Returns the same instance that was added, so the caller can keep adjusting it.
        /// </summary>
        public PossibleHandAction AddPossibleAction(PossibleHandAction action)
        {
            PossibleActions.Add(action);
            return action;
        }
    }
}
