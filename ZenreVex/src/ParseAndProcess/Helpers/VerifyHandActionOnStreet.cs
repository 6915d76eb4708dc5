/*
 * Replays a hand by player nickname to check that only players still in the hand act, that every
 * player able to act preflop does so, and that the number of players left at the end fits whether
 * there was a showdown. Two lists drive it: players who have not yet acted preflop, and live
 * players, which loses anyone who folds or goes all in. Any breach throws
 * InvalidHandDataException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public class VerifyHandActionOnStreet: IVerifyHand
    {
        public void Verify(Hand hand)
        {
            // Players expected to act are those not sitting out whose blinds are smaller than
            // their starting stack, so a player put all in by a blind is left out.
            var playersLeftNonSittingOut = hand.Players.Where(x => !x.IsSittingOut && x.AmountToInvestIntoBlinds(hand) < x.InitialStacksize).Select(x => x.Nickname).ToList();

            var preflopData = hand.StreetDatas.First(x => x.Street == Streets.Preflop);
            // This copy holds the live players, while the original list shrinks as each player
            // makes a first preflop action.
            var playersLeftNonSittingOutLeft = playersLeftNonSittingOut.ToList();
            ActionInHand lastAction = null;
            var wagerWasMade = false;

            foreach (var action in preflopData.Actions)
            {
                playersLeftNonSittingOut.Remove(action.Nickname);

                if (!playersLeftNonSittingOutLeft.Contains(action.Nickname))
                {
                    throw new InvalidHandDataException($"Action {action} was out of order", hand);
                }

                // A folding or all-in player may not act again, so any later action by them fails
                // the Contains check.
                if(action.IsAllin || action.Type == ActionTypes.Fold)
                {
                    playersLeftNonSittingOutLeft.Remove(action.Nickname);
                }

                if(action.Type == ActionTypes.Fold)
                {
                    continue;
                }

                // lastAction skips folds but keeps all-ins, while wagerWasMade is set only by an
                // action that is neither a fold nor an all-in.
                lastAction = action;
                if (action.IsAllin)
                {
                    continue;
                }

                wagerWasMade = true;
            }

            if (hand.SomebodyDidVip && wagerWasMade)
            {
                foreach (var streetData in hand.StreetDatas.Where(x => x.Street != Streets.Preflop))
                {
                    // With two or more live players, each must act on the street; a mismatch in
                    // distinct actors is allowed only when the street's first action is a fold, so
                    // an empty street fails.
                    if (playersLeftNonSittingOutLeft.Count > 1 && playersLeftNonSittingOutLeft.Count != streetData.Actions.Select(x => x.Nickname).Distinct().Count())
                    {
                        var streetFirstAction = streetData.Actions.FirstOrDefault();
                        if (streetFirstAction == null || streetFirstAction.Type != ActionTypes.Fold)
                            throw new InvalidHandDataException($"Wrong count of player involved in the actions on {streetData.Street}", hand);
                    }

                    foreach (var action in streetData.Actions)
                    {
                        if (!playersLeftNonSittingOutLeft.Contains(action.Nickname))
                        {
                            throw new InvalidHandDataException($"Action {action} was out of order", hand);
                        }

                        if(action.IsAllin || action.Type == ActionTypes.Fold)
                        {
                            playersLeftNonSittingOutLeft.Remove(action.Nickname);
                        }

                        if(action.Type == ActionTypes.Fold)
                        {
                            continue;
                        }

                        lastAction = action;
                    }
                }

                // Without a showdown exactly one live player should remain, unless the last
                // non-fold action was an all-in.
                if (!hand.HasShowDown && playersLeftNonSittingOutLeft.Count != 1 && !(lastAction != null && lastAction.IsAllin))
                {
                    throw new InvalidHandDataException($"Invalid players count = {playersLeftNonSittingOutLeft.Count} left at the end of the hand without a showdown", hand);
                }
            }

            if (playersLeftNonSittingOut.Count > 0 && hand.SomebodyDidVip && wagerWasMade) throw new InvalidHandDataException($"Player \"{playersLeftNonSittingOut.AggregateToStr(",")}\" have not made any action preflop but should", hand);

            // When nobody put money in voluntarily and no wager was made, exactly one eligible
            // player should be left without a preflop action.
            if (!hand.SomebodyDidVip && !wagerWasMade)
            {
                if (playersLeftNonSittingOut.Count != 1)
                    throw new InvalidHandDataException($"Everyone folded but players count without action should be 1 but {playersLeftNonSittingOut.Count}", hand);
            }
        }
    }
}
