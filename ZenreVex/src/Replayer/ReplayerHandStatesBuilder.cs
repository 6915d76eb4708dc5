using System.Collections.Generic;
using System.Linq;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Turns a processed hand into its replay steps: the table after the blinds, one state per
    /// action, one per dealt street, the showdown and the pot awarded.
    /// </summary>
    public static class ReplayerHandStatesBuilder
    {
        public static List<ReplayerHandState> Build(Hand hand)
        {
            var states = new List<ReplayerHandState>();
            // Players sitting out get no seat. The stack starts net of the blind and dead money,
            // but the bet shows only the blind. Example: a stack of 100 posting 1 blind and 0.5
            // dead gives stack 98.5 and bet 1.
            var seats = hand.Players.Where(x => !x.IsSittingOut).Select(x => new ReplayerSeatState
            {
                Nickname = x.Nickname,
                SeatNmb = x.SeatNmb,
                Position = x.Position,
                IsDealer = x.IsDealer,
                IsHero = x.IsHero,
                Stack = x.InitialStacksize - x.BlindPosted - x.DeadMoneyPosted,
                BetAmount = x.BlindPosted,
                Cards = x.IsHero ? x.ListCards : null,
            }).ToList();
            // The pot includes dead money, so InitialPot (pot minus bets) starts as the dead
            // money.
            var pot = hand.Players.Sum(x => x.BlindPosted + x.DeadMoneyPosted);
            var board = new List<Card>();
            var street = Streets.Preflop;
            var isHandOver = false;

            void Add(ActionInHand action, bool isDealing = false, bool isFinal = false)
            {
                // Seats are cloned so that later changes don't alter states already stored.
                var seatStates = seats.Select(x => x.Clone()).ToList();
                foreach (var seat in seatStates)
                {
                    seat.StackInBB = seat.Stack / hand.BBAmount;
                    seat.BetAmountInBB = seat.BetAmount / hand.BBAmount;
                    if (action != null && seat.Nickname == action.Nickname)
                        seat.Action = action;
                }

                var initialPot = pot - seats.Sum(x => x.BetAmount);
                // This is the action after the given one across the whole hand, or the first
                // action when none is given. It supplies the pot odds of the player about to act.
                var next = hand.GetAllActions().SkipWhile(x => action != null && x != action).Skip(action != null ? 1 : 0).FirstOrDefault();
                states.Add(new ReplayerHandState
                {
                    StateIndex = states.Count,
                    IsFirstState = states.Count == 0,
                    Seats = seatStates,
                    BoardCards = board.ToList(),
                    Street = street,
                    Pot = pot,
                    PotInBB = pot / hand.BBAmount,
                    InitialPot = initialPot,
                    InitialPotInBB = initialPot / hand.BBAmount,
                    PotOdds = !isHandOver && next != null && next.AmountToCall > 0 ? new PotOdds {AmountToCall = next.AmountToCall, Pot = next.PotBeforeAction} : null,
                    IsBoardDealingState = isDealing,
                    IsFinalState = isFinal,
                    LastActionInHand = action,
                    RunItTwiceBoardState = isHandOver && hand.RunItTwiceBoard != null
                        ? new ReplayerRunItTwiceBoardState
                        {
                            FirstRunCards = (hand.RunItTwiceBoard.BaseBoard + hand.RunItTwiceBoard.RunnedCards1).GetCards(),
                            SecondRunCards = (hand.RunItTwiceBoard.BaseBoard + hand.RunItTwiceBoard.RunnedCards2).GetCards(),
                        }
                        : null,
                });
            }

            // The opening state shows the blinds posted, before any action.
            Add(null);
            foreach (var streetData in hand.StreetDatas.OrderBy(x => x.Street))
            {
                if (streetData.Street != Streets.Preflop)
                {
                    street = streetData.Street;
                    // Bets reset on each later street but stay in the pot. A dealing state with
                    // the new board comes before that street's actions.
                    seats.ForEach(x => x.BetAmount = 0);
                    board = streetData.BoardCards?.ToList() ?? new List<Card>();
                    Add(null, true);
                }

                foreach (var action in streetData.Actions)
                {
                    // First throws if an action names a nickname with no seat.
                    var seat = seats.First(x => x.Nickname == action.Nickname);
                    seat.Stack -= action.AmountInvestedByAction;
                    seat.BetAmount += action.AmountInvestedByAction;
                    // Once folded, a seat stays folded.
                    seat.IsFolded |= action.Type == ActionTypes.Fold;
                    pot += action.AmountInvestedByAction;
                    Add(action);
                }
            }

            var players = hand.Players.Where(x => !x.IsSittingOut).ToList();
            // This is set before the showdown state, so the closing states carry no pot odds and
            // do carry the run-it-twice boards.
            isHandOver = true;
            if (hand.HasShowDown)
            {
                foreach (var seat in seats)
                {
                    var player = players.First(x => x.Nickname == seat.Nickname);
                    // Only players who reached showdown have their cards revealed. The others keep
                    // what they showed before.
                    if (player.WentToSd)
                        seat.Cards = player.ListCards;
                }

                Add(null);
            }

            foreach (var seat in seats)
            {
                var player = players.First(x => x.Nickname == seat.Nickname);
                // Final stacks get back returned bets plus showdown winnings. The final state then
                // shows an empty pot.
                seat.Stack += player.ReturnedBet + player.PotWonAtSd;
                seat.AmountWon = player.AmountWonInHand;
                seat.BetAmount = 0;
            }

            pot = 0;
            Add(null, isFinal: true);
            return states;
        }
    }
}
