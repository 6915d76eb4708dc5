/*
 * Rebuilds poker hands from live table data and checks the results against known actions. One path
 * feeds HandStateLive a series of table snapshots; the other turns a scripted list of live actions
 * into a Hand and writes it out as hand history text that must parse back to the same hand. Frame
 * builds snapshots of a fixed three-seat table, and Actions flattens a hand into one string that
 * several tests compare. Further tests cover a snapshot no action can explain, a player all in on
 * the ante, and the file layout of saved live histories.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JalriVo;
using JalriVo.LiveActions;
using Xunit;
using ActionLive = JalriVo.ActionLive;
using ZenreVex.Live;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    public class LiveTests
    {
        /// <summary>
        /// Indexed by seat number, so index 0 is empty and seats 1 to 3 map to btn, sb and bb.
        /// </summary>
        private static readonly string[] Nicks = { null, "btn", "sb", "bb" };

        // Seats 1 btn (dealer), 2 sb, 3 bb; stacks 100; blinds 1/2. Each player: seat, stack, bet,
        // last action, last action on the street.
        private static HandFrame Frame(HandInfo info, Streets street, string board, params (int seat, double stack, double bet, ActionTypes? last, ActionTypes? onStreet)[] players)
        {
            // Only stack, bet and actions vary per player; nickname and role come from the seat
            // number, and the initial stack is always 100 unless a test overrides it afterwards.
            return new HandFrame
            {
                HandInfo = info,
                StreetFrame = new StreetFrame
                {
                    Street = street,
                    Board = board,
                    PlayerFramesSet = new PlayerFramesSet
                    {
                        PlayerFrames = players.Select(p => new PlayerFrame
                        {
                            Player = new PlayerInfo
                            {
                                SeatNmb = p.seat, Nickname = Nicks[p.seat], InitialStacksize = 100,
                                IsDealer = p.seat == 1, PostedSmallBlind = p.seat == 2, PostedBigBlind = p.seat == 3
                            },
                            Stacksize = p.stack, BetAmount = p.bet,
                            LastAction = new LiveActionType(p.last), LastActionOnStreet = new LiveActionType(p.onStreet)
                        }).ToList()
                    }
                }
            };
        }

        /// <summary>
        /// Each action becomes "Street Nickname Type Amount", for example "Preflop btn Raise 6",
        /// joined with "|" across all streets in order.
        /// </summary>
        private static string Actions(Hand hand) => string.Join("|", hand.StreetDatas.SelectMany(s => s.Actions)
            .Select(a => $"{a.Street} {a.Nickname} {a.Type} {a.Amount}"));

        [Fact]
        public void HandStateRebuildsHandFromFrames()
        {
            var info = new HandInfo { Room = Rooms.PokerMaster, GameNumber = 5, TableName = "1", TableSize = 6, SBAmount = 1, BBAmount = 2, Currency = Currencies.Yuan };
            var frames = new[]
            {
                Frame(info, Streets.Preflop, null, (1, 100, 0, null, null), (2, 99, 1, null, null), (3, 98, 2, null, null)),
                // btn raises to 6, sb folds, bb calls: three actions read from one frame.
                Frame(info, Streets.Preflop, null, (1, 94, 6, ActionTypes.Raise, ActionTypes.Raise), (2, 99, 1, ActionTypes.Fold, ActionTypes.Fold), (3, 94, 6, ActionTypes.Call, ActionTypes.Call)),
                // The flop is dealt, bb checks, btn bets 10.
                Frame(info, Streets.Flop, "AhKd2c", (1, 84, 10, ActionTypes.Bet, ActionTypes.Bet), (2, 99, 0, ActionTypes.Fold, null), (3, 94, 0, ActionTypes.Check, ActionTypes.Check)),
                // bb folds; btn gets the bet back and wins the pot of 13.
                Frame(info, Streets.Flop, "AhKd2c", (1, 107, 10, ActionTypes.Bet, ActionTypes.Bet), (2, 99, 0, ActionTypes.Fold, null), (3, 94, 0, ActionTypes.Fold, ActionTypes.Fold))
            };
            frames[3].IsCompleted = true;
            frames[3].GetPlayerFrame(1).PotWon = 13;
            frames[3].GetPlayerFrame(1).ReturnedBet = 10;

            // The state is seeded from the first frame, and that frame is handled again in the
            // loop like the rest.
            var state = HandStateLive.FromInitialHandFrame(frames[0]);
            foreach (var frame in frames)
                state.HandleHandFrame(frame);

            var hand = Hand.FromHandStateLive(state);

            Assert.True(state.IsHandCompleted);
            // Raise amounts are totals and calls are increments: bb has the 2 blind in and calls
            // to 6, so the call is 4.
            Assert.Equal("Preflop btn Raise 6|Preflop sb Fold 0|Preflop bb Call 4|Flop bb Check 0|Flop btn Bet 10|Flop bb Fold 0", Actions(hand));
            Assert.Equal("AhKd2c", hand.Board);
            // The pot is 6 from btn, 1 from sb and 6 from bb, which is 13; btn's flop bet of 10
            // came back and is not in it.
            Assert.Equal(13, hand.FinalPotSize, 6);
            // Net win is the pot of 13 minus the 6 btn put in: 7.
            Assert.Equal(7, hand.GetPlayer("btn").AmountWonInHand, 6);
            // The state rebuilt from the finished hand matches the one rebuilt from the frames.
            state.CompareOrThrow(HandStateLive.FromHand(hand));
        }

        // A player whose stack is below the ante is all in on it; the pot is built all the same.
        [Fact]
        public void PotIsBuiltWithAPlayerAllInOnTheAnte()
        {
            // An ante of 1, while btn's initial stack below is only 0.5.
            var info = new HandInfo { GameNumber = 7, TableSize = 6, SBAmount = 1, BBAmount = 2, Ante = 1 };
            var start = Frame(info, Streets.Preflop, null, (1, 0, 0, null, null), (2, 98, 1, null, null), (3, 97, 2, null, null));
            // Set after Frame because Frame always gives every player an initial stack of 100.
            start.GetPlayerFrame(1).Player.InitialStacksize = 0.5;
            var state = HandStateLive.FromInitialHandFrame(start);
            // The test checks only that handling the frame gives a pot state.
            state.HandleHandFrame(start);
            Assert.NotNull(state.PotState);
        }

        [Fact]
        public void FrameThatNoActionExplainsIsRejected()
        {
            var info = new HandInfo { GameNumber = 6, TableSize = 6, SBAmount = 1, BBAmount = 2 };
            var start = Frame(info, Streets.Preflop, null, (1, 100, 0, null, null), (2, 99, 1, null, null), (3, 98, 2, null, null));
            var state = HandStateLive.FromInitialHandFrame(start);
            state.HandleHandFrame(start);

            // Six chips left btn's stack, yet the table shows a check.
            var impossible = Frame(info, Streets.Preflop, null, (1, 94, 6, ActionTypes.Check, ActionTypes.Check), (2, 99, 1, null, null), (3, 98, 2, null, null));

            // The snapshot is refused with an exception, and the state does not accept it.
            Assert.Throws<InvalidHandLiveDataException>(() => state.HandleHandFrame(impossible));
        }

        /// <summary>
        /// A scripted live hand with hero in the bb holding AsKs. btn raises to 6, sb folds, bb
        /// raises to 18 (16 over btn's 2 from the blind... as written, diff 16), btn calls the 12
        /// more, and on the flop bb bets 20 and btn folds.
        /// </summary>
        private static LiveHandActions LiveHand()
        {
            // Every action is scripted as not all in.
            ActionLive Act(int seat, ActionType type, double? amount = null, double? diff = null) =>
                new ActionLive { SeatNmb = seat, Type = type, Amount = amount, RaiseAmountDifference = diff, IsAllin = false };

            var summary = new SummaryLive();
            // Seat 3 wins 37, which is 18 from each of the two players plus sb's 1; the unanswered
            // flop bet of 20 goes back to seat 3.
            summary.AddPotWon(3, 37);
            summary.FindPlayerInfo(3).ReturnedBet = 20;

            return new LiveHandActions
            {
                StartHandLive = new StartHandLive
                {
                    RoomId = (int)Rooms.WinningPokerNetwork, Date = new DateTime(2024, 3, 7, 10, 20, 30), GameNumber = 77, TableName = "T1",
                    TableSize = 6, SBAmount = 1, BBAmount = 2,
                    Seats = Enumerable.Range(1, 3).Select(i => new PlayerSeatInfoLive
                    {
                        SeatNmb = i, Nickname = Nicks[i], Stacksize = 100, IsDealer = i == 1, PostedSmallBlind = i == 2,
                        PostedBigBlind = i == 3, IsHero = i == 3, PocketCards = i == 3 ? "AsKs" : null
                    }).ToList()
                },
                Actions = new List<ILiveAction>
                {
                    Act(1, ActionType.Raise, 6, 6), Act(2, ActionType.Fold), Act(3, ActionType.Raise, 18, 16), Act(1, ActionType.Call, 12),
                    new DealLive { Street = Street.Flop, Board = "AhKd2c" },
                    Act(3, ActionType.Bet, 20), Act(1, ActionType.Fold),
                    summary
                }
            };
        }

        /// <summary>
        /// Both writers must give text that parses back to the converted hand: one writes from the
        /// stored Hand, the other straight from the live actions.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void WpnTextParsesBackToTheSameHand(bool fromStoredHand)
        {
            var liveHand = LiveHand();
            var hand = new LiveActionsToHandConverter().Convert(liveHand);

            var text = fromStoredHand ? new WPNHandToHhConverter().Convert(hand) : new WPNLiveHhConverter().Convert(liveHand).ToString();
            var parsed = Hand.FromHandHistoryOrThrow(text);

            // Pins the converted hand first, so a mismatch below points at the writer or the
            // parser, not the conversion.
            Assert.Equal("Preflop btn Raise 6|Preflop sb Fold 0|Preflop bb Raise 18|Preflop btn Call 12|Flop bb Bet 20|Flop btn Fold 0", Actions(hand));
            Assert.Equal(Actions(hand), Actions(parsed));
            Assert.Equal(string.Join("|", hand.Players.Select(p => $"{p.SeatNmb} {p.Nickname} {p.InitialStacksize}")),
                string.Join("|", parsed.Players.Select(p => $"{p.SeatNmb} {p.Nickname} {p.InitialStacksize}")));
            Assert.Equal("bb", parsed.Heroname);
            Assert.Equal("AsKs", parsed.HeroPlayer.PocketCards.AbbreviationAhJs);
        }

        /// <summary>
        /// Two saves for the same date and table land in one file under
        /// Directory/room/year/month/day/table.txt, with month and day not zero-padded, and are
        /// separated by one blank line.
        /// </summary>
        [Fact]
        public void LiveHhSaverAppendsToTheTableFile()
        {
            var dir = Path.Combine(Path.GetTempPath(), "LiveHh" + Guid.NewGuid().ToString("N"));
            try
            {
                var saver = new LiveHhSaver { Directory = dir };
                var date = new DateTime(2024, 3, 7);
                saver.SaveLiveHh("hand 1", date, "Table 1", "PokerMaster");
                saver.SaveLiveHh("hand 2", date, "Table 1", "PokerMaster");

                var file = Path.Combine(dir, "PokerMaster", "2024", "3", "7", "Table 1.txt");
                Assert.Equal("hand 1" + Environment.NewLine + Environment.NewLine + "hand 2", File.ReadAllText(file));
            }
            finally
            {
                // Cleans up even when an assertion fails; the folder may not exist if saving threw
                // first.
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
            }
        }
    }
}
