/*
 * Fills in missing or ambiguous action types on a hand frame's player frames by comparing them
 * with the live hand state. FillActionTypes first walks the players due to act, including into the
 * next street, and infers each player's on-street action from bet amounts, blinds and whether the
 * frame is on a different street than the state. It then derives the overall last action from that
 * on-street action. A second pass over every player in the state replaces any action still
 * ambiguous or unknown with the state's own value. IsRaise is shared by both inference branches.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Live;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;

namespace ZenreVex.PokerMaster
{
    public class PokerMasterHandFrameActionHelper
    {
        public static void FillActionTypes(HandFrame handFrame, HandStateLive handState)
        {
            if (handFrame == null)
                throw new ArgumentNullException(nameof(handFrame));
            if (handState == null)
                throw new ArgumentNullException(nameof(handState));

            // True when the state is on a different street than the frame; in that case frame bets
            // are not compared with state bets, and actions come from frame amounts and IsRaise
            // alone.
            bool fillActions = handFrame.StreetFrame.Street != handState.Street;

            foreach (PlayerStateLive playerState in handState.PlayersStatesSet.EnumerateNextPlayersToActIncludingNextStreet())
            {
                PlayerFrame playerFrame = handFrame.GetPlayerFrame(playerState.PlayerInfo.Nickname);

                if (playerFrame.LastActionOnStreet.IsUndefinedAmongBetRaise)
                {
                    // An action known only to be bet-or-raise is resolved here; on preflop such
                    // ambiguity is rejected as invalid data.
                    if (handFrame.StreetFrame.Street == Streets.Preflop)
                        throw new InvalidHandLiveDataException("Uncertain action between bet or raise is not possible on preflop");

                    if (!fillActions && playerState.LastActionOnStreet.HasValue)
                    {
                        // Same street and a recorded action: matching amounts mean the state's
                        // action still fits, otherwise the frame's different amount counts as a
                        // raise, e.g. state Bet at 10 with frame 30 gives Raise.
                        playerFrame.LastActionOnStreetType = playerState.BetAmount.IsAlmostEqual(playerFrame.BetAmount) ? playerState.LastActionOnStreet : ActionTypes.Raise;
                    }
                    else
                    {
                        // Bet only if the street changed or nobody in the state has a positive
                        // bet, and no earlier player shows a bet without a recorded action;
                        // otherwise Raise.
                        playerFrame.LastActionOnStreetType = (handState.Street != handFrame.StreetFrame.Street || !handState.PlayersStatesSet.EnumeratePlayerStates.Any(x => x.BetAmount.IsGreaterZero()))
                                                             && !IsRaise(handState, handFrame, playerState, playerFrame)
                            ? ActionTypes.Bet
                            : ActionTypes.Raise;
                    }
                }
                else if (!playerFrame.LastActionOnStreet.IsKnown)
                {
                    if (!fillActions)
                    {
                        if (playerFrame.BetAmount.IsAlmostEqual(playerState.BetAmount))
                        {
                            // With equal amounts the state's action is copied; on preflop this
                            // happens even when that action is null.
                            if (playerState.LastActionOnStreet.HasValue || handFrame.StreetFrame.Street == Streets.Preflop)
                            {
                                playerFrame.LastActionOnStreetType = playerState.LastActionOnStreet;
                            }
                            else
                            {
                                // With equal amounts and no recorded action, the player is taken
                                // as having checked only if someone acting after them in the round
                                // already has a bet in the frame; otherwise the action stays null.
                                playerFrame.LastActionOnStreetType = handState.PlayersStatesSet.EnumeratePlayersToActAfterInRound(playerState.PlayerInfo)
                                    .Select(x => handFrame.GetPlayerFrame(x.PlayerInfo.SeatNmb)).Any(x => x.BetAmount.IsGreaterZero()) ? (ActionTypes?)ActionTypes.Check : null;
                            }
                        }
                        else if (handState.Street == Streets.Preflop)
                        {
                            // A bet equal to the largest blind by someone who did not post it is a
                            // call; any other differing amount is a raise, e.g. with max blind 2,
                            // a non-blind player at 2 gives Call and at 6 gives Raise.
                            if (playerFrame.BetAmount.IsAlmostEqual(handFrame.HandInfo.MaxBlindAmount) && !playerFrame.Player.IsPostedBiggestBlind(handFrame.HandInfo))
                            {
                                playerFrame.LastActionOnStreetType = ActionTypes.Call;
                            }
                            else
                            {
                                playerFrame.LastActionOnStreetType = ActionTypes.Raise;
                            }
                        }
                        else
                        {
                            // Postflop with differing amounts: Raise if an earlier active player
                            // has a positive bet in the state, else Bet.
                            playerFrame.LastActionOnStreetType = handState.PlayersStatesSet.EnumerateActivePlayersToActBefore(playerState.PlayerInfo).Any(x => x.BetAmount.IsGreaterZero()) ? (ActionTypes?)ActionTypes.Raise : ActionTypes.Bet;
                        }
                    }
                    else if (playerFrame.BetAmount.IsAlmostZero(1e-05))
                    {
                        // After a street change, a frame bet within 1e-05 of zero yields no
                        // on-street action.
                        playerFrame.LastActionOnStreetType = null;
                    }
                    else
                    {
                        playerFrame.LastActionOnStreetType = IsRaise(handState, handFrame, playerState, playerFrame) ? ActionTypes.Raise : ActionTypes.Bet;
                    }
                }

                // The overall last action follows the on-street one when it is ambiguous or has
                // just been inferred; an already known overall action is kept.
                if (playerFrame.LastAction.IsUndefinedAmongBetRaise)
                {
                    playerFrame.LastActionType = playerFrame.LastActionOnStreetType;
                    continue;
                }

                if (playerFrame.LastAction.IsKnown)
                    continue;

                if (playerFrame.LastActionOnStreetType != null)
                {
                    playerFrame.LastActionType = playerFrame.LastActionOnStreetType;
                    continue;
                }

                // With nothing inferred, fall back to the state's last action, built with the true
                // flag.
                playerFrame.LastAction = new LiveActionType(playerState.LastAction, true);
            }

            // This pass covers every player in the state, not only those due to act, and
            // FindPlayerFrame lets players missing from the frame be skipped.
            foreach (var playerState in handState.PlayersStatesSet.EnumeratePlayerStates)
            {
                PlayerFrame playerFrame = handFrame.FindPlayerFrame(playerState.PlayerInfo.Nickname);
                if (playerFrame == null)
                    continue;

                // Whatever is still ambiguous or unknown is overwritten from the state.
                if (playerFrame.LastAction.IsUndefinedAmongBetRaise ||
                    !playerFrame.LastAction.IsKnown)
                {
                    playerFrame.LastAction = new LiveActionType(
                        playerState.LastAction,
                        true);
                }

                if (playerFrame.LastActionOnStreet.IsUndefinedAmongBetRaise ||
                    !playerFrame.LastActionOnStreet.IsKnown)
                {
                    playerFrame.LastActionOnStreet = new LiveActionType(
                        playerState.LastActionOnStreet,
                        true);
                }
            }
        }

        /// <summary>
        /// returns true if another active player acting before has a bet without a known action on the street
        /// </summary>
        private static bool IsRaise(HandStateLive handStateLive, HandFrame handFrame, PlayerStateLive player, PlayerFrame playerFrame)
        {
            // Earlier players are taken in the state's order, but their amounts are read from the
            // frame.
            foreach (PlayerStateLive otherState in handStateLive.PlayersStatesSet.EnumerateActivePlayersToActBefore(player.PlayerInfo))
            {
                PlayerFrame playerFrame1 = handFrame.GetPlayerFrame(otherState.PlayerInfo.Nickname);

                // The player's own frame is skipped so that its own bet cannot make it a raise.
                if (ReferenceEquals(playerFrame1, playerFrame))
                    continue;

                if (!playerFrame1.BetAmount.IsGreaterZero() || otherState.LastActionOnStreet.HasValue)
                    continue;

                return true;
            }

            return false;
        }
    }
}
