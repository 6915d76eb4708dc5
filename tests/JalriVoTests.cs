using System;
using System.Collections.Generic;
using System.Linq;
using JalriVo;
using JalriVo.LiveActions;
using Xunit;

namespace CalsaLia.Tests
{
    public class JalriVoTests
    {
        // Six seats p1..p6; dealer 1, SB 2, BB 3, optional straddle on 4.
        private static StartHandLive Start(bool straddle = false)
        {
            return new StartHandLive
            {
                GameNumber = 7, TableSize = 6, SBAmount = 1, BBAmount = 2, Straddle = straddle ? 4 : 0,
                Seats = Enumerable.Range(1, 6).Select(i => new PlayerSeatInfoLive
                {
                    SeatNmb = i, Nickname = "p" + i, Stacksize = 200,
                    IsDealer = i == 1, PostedSmallBlind = i == 2, PostedBigBlind = i == 3, PostedStraddle = straddle && i == 4
                }).ToList()
            };
        }

        /// <summary>
        /// Every action built here is not all-in.
        /// </summary>
        private static ActionLive Act(int seat, ActionType type, double? amount = null, double? diff = null)
        {
            return new ActionLive { SeatNmb = seat, Type = type, IsAllin = false, Amount = amount, RaiseAmountDifference = diff };
        }

        /// <summary>
        /// Fold needs no amount. Seat 0, a missing type or a missing all-in flag fails. A call of 0
        /// and a negative check fail. A raise needs RaiseAmountDifference too.
        /// </summary>
        [Theory]
        [InlineData(1, ActionType.Fold, false, null, null, true)]
        [InlineData(0, ActionType.Fold, false, null, null, false)]
        [InlineData(1, null, false, null, null, false)]
        [InlineData(1, ActionType.Check, null, null, null, false)]
        [InlineData(1, ActionType.Call, false, 0.0, null, false)]
        [InlineData(1, ActionType.Check, false, -1.0, null, false)]
        [InlineData(1, ActionType.Raise, false, 6.0, null, false)]
        [InlineData(1, ActionType.Raise, false, 6.0, 4.0, true)]
        public void ActionLiveVerify(int seat, ActionType? type, bool? allin, double? amount, double? diff, bool valid)
        {
            var action = new ActionLive { SeatNmb = seat, Type = type, IsAllin = allin, Amount = amount, RaiseAmountDifference = diff };
            // Record.Exception returns null when Verify does not throw, so "valid" means no
            // exception.
            var error = Record.Exception(() => action.Verify());
            Assert.Equal(valid, error == null);
        }

        [Fact]
        public void ClonedRaiseStillVerifies()
        {
            // A raise to 6 over the big blind of 2 gives a difference of 4, which the clone must
            // keep.
            var clone = (ActionLive)Act(4, ActionType.Raise, 6, 4).Clone();
            clone.Verify();
            Assert.Equal(4, clone.RaiseAmountDifference);
        }

        /// <summary>
        /// The board must match the street: none preflop, 3 cards on the flop, 5 on the river. A
        /// turn with no board fails.
        /// </summary>
        [Theory]
        [InlineData(Street.Preflop, null, true)]
        [InlineData(Street.Preflop, "AhKd", false)]
        [InlineData(Street.Flop, "AhKdQc", true)]
        [InlineData(Street.Flop, "AhKdQcJs", false)]
        [InlineData(Street.Turn, null, false)]
        [InlineData(Street.River, "AhKdQcJs", false)]
        [InlineData(Street.River, "AhKdQcJsTh", true)]
        public void DealLiveVerify(Street street, string board, bool valid)
        {
            var error = Record.Exception(() => new DealLive { Street = street, Board = board }.Verify());
            Assert.Equal(valid, error == null);
        }

        [Fact]
        public void BuildsHandStreetByStreet()
        {
            var hand = LiveHandActions.FromLiveActionsList(new List<ILiveAction> { Start() }).Add(new ILiveAction[]
            {
                Act(4, ActionType.Raise, 6, 4), Act(5, ActionType.Fold), Act(3, ActionType.Call, 6),
                new DealLive { Street = Street.Flop, Board = "AhKdQc" }, Act(3, ActionType.Check), Act(4, ActionType.Bet, 8), Act(3, ActionType.Call, 8),
                new DealLive { Street = Street.Turn, Board = "AhKdQcJs" }, Act(3, ActionType.Check), Act(4, ActionType.Check),
                new HandEndLive()
            });

            // Deals are not counted as street actions. There is no river deal, so the river stays
            // empty while HandEndLive still ends the hand.
            Assert.Equal(new[] { 4, 5, 3 }, hand.StreetActions(Street.Preflop).Select(x => x.SeatNmb));
            Assert.Equal("Check Bet Call", string.Join(" ", hand.FlopActions.Select(x => x.Type)));
            Assert.Equal(2, hand.TurnActions.Count());
            Assert.Empty(hand.RiverActions);
            Assert.True(hand.IsEnded);

            var clone = hand.Clone();
            clone.Verify();
            Assert.True(clone.IsEnded);
        }

        // Tokens: "a" an action, F/T/R a deal of that street.
        [Theory]
        [InlineData("a F T a")]
        [InlineData("a F a T R a")]
        public void VerifyRejectsLaterStreetActionsAfterEmptyStreet(string script)
        {
            var boards = new Dictionary<string, DealLive>
            {
                ["F"] = new DealLive { Street = Street.Flop, Board = "AhKdQc" },
                ["T"] = new DealLive { Street = Street.Turn, Board = "AhKdQcJs" },
                ["R"] = new DealLive { Street = Street.River, Board = "AhKdQcJsTh" }
            };
            var actions = new List<ILiveAction> { Start() };
            // Each "a" is seat 3 checking. "a F T a" leaves the flop empty. "a F a T R a" leaves
            // the turn empty.
            actions.AddRange(script.Split(' ').Select(t => t == "a" ? Act(3, ActionType.Check) : (ILiveAction)boards[t]));

            Assert.Throws<InvalidOperationException>(() => LiveHandActions.FromLiveActionsList(actions).Verify());
        }

        [Theory]
        [InlineData(Street.Preflop, false, "p4 p5 p6 p1 p2 p3")]
        [InlineData(Street.Preflop, true, "p5 p6 p1 p2 p3 p4")]
        public void NamesWhoActsFirst(Street street, bool straddle, string expected)
        {
            // Preflop the player after the big blind acts first and the big blind last. With a
            // straddle on 4, seat 5 opens and the straddler closes.
            var state = new LiveDynamicHandState(Start(straddle));
            state.HandleStreetChanged(street);
            Assert.Equal(expected, string.Join(" ", state.NextPlayersToAct()));
        }

        [Fact]
        public void NamesWhoActsNextAfterRaiseAndFold()
        {
            var state = new LiveDynamicHandState(Start());
            state.HandlePlayersActionChanged("p4", ActionType.Raise, 6, 4);
            state.HandlePlayersActionChanged("p5", ActionType.Fold, 0, 5);
            // p5 has folded and drops out. The raiser p4 comes last, after everyone else has had a
            // turn to answer.
            Assert.Equal("p6 p1 p2 p3 p4", string.Join(" ", state.NextPlayersToAct()));

            state.HandleStreetChanged(Street.Flop);
            state.HandlePlayersActionChanged("p2", ActionType.Check, 0, 2);
            // After the flop the order wraps from the player who checked, still skipping p5.
            Assert.Equal("p3 p4 p6 p1 p2", string.Join(" ", state.NextPlayersToAct()));
        }

        /// <summary>
        /// The first row is the plain case. The second shows the seat list may be unordered, and
        /// seats wrap from 7 to 1. In the third, with two seats, the dealer is also the small
        /// blind.
        /// </summary>
        [Theory]
        [InlineData("1 3 5 7", 3, 5, 7)]
        [InlineData("7 1 5 3", 7, 1, 3)]
        [InlineData("2 5", 5, 5, 2)]
        public void FindsBlindsFromDealer(string seats, int dealer, int sb, int bb)
        {
            // Each helper call gets its own freshly built list.
            List<int> Seats() => seats.Split(' ').Select(int.Parse).ToList();
            Assert.Equal(sb, HandStatesHelper.FindSBSeatNmb(Seats(), dealer));
            Assert.Equal(bb, HandStatesHelper.FindBBSeatNmb(Seats(), dealer));
        }
    }
}
