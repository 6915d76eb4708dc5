using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using JalriVo;
using Xunit;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
	public class HandTests
	{
		/// <summary>
		/// Sample hand histories sit in Data/Parse beside this file, and CallerFilePath fills path
		/// at compile time. Line endings become "\n" so the "\n" strings in BrokenHandIsRejected
		/// match on any checkout.
		/// </summary>
		private static string Hh(string name, [CallerFilePath] string path = "")
		{
			return File.ReadAllText(Path.Combine(Path.GetDirectoryName(path), "Data", "Parse", name + ".txt")).Replace("\r\n", "\n");
		}

		/// <summary>
		/// This parse throws, so a bad sample fails the test with its own exception instead of a
		/// null hand.
		/// </summary>
		private static Hand Process(string hh)
		{
			return Hand.FromHandHistoryOrThrow(hh, null, new RegHelper_EveryoneFish());
		}

		/// <summary>
		/// Keeps the order of hand.Players, so the expected strings also fix the player order.
		/// </summary>
		private static string PositionsOf(Hand hand)
		{
			return string.Join(" ", hand.Players.Select(x => x.Nickname + ":" + x.Position));
		}

		[Fact]
		public void PokerStarsCashHand()
		{
			var hand = Process(Hh("StarsCash"));
			var hero = hand.HeroPlayer;
			var villain = hand.FindPlayer("Villain One");

			Assert.Equal(("Hero", true), (hero.Nickname, hand.HasHero));
			// Sleeper is listed with position None and is not one of the four active players.
			Assert.Equal("Villain One:CO Hero:BTN BlindGuy:SB BigB:BB Sleeper:None", PositionsOf(hand));
			Assert.Equal((121.0, 100.0, 0.75, 4), (hero.InitialStacksizeInBB, villain.EffInitialStacksizeInBB, hand.M, hand.ActivePlayersCount));
			// The river starts at 100.75, the same as the final pot: the turn all-in left nothing
			// to bet on the river.
			Assert.Equal(new[] {0.75, 9.75, 21.75, 100.75}, hand.StreetDatas.Select(x => x.InitialPot));
			Assert.Equal((100.75, 3.5), (hand.FinalPotSize, hand.Rake));
			// Villain takes back 100.75 - 3.5 rake = 97.25 for his 50, netting 47.25. BigB loses
			// only his 0.5 blind.
			Assert.Equal((50.0, -50.0, 47.25, -0.5), (hero.InvestmentInHand, hero.AmountWonInHand, villain.AmountWonInHand, hand.FindPlayer("BigB").AmountWonInHand));
			Assert.Equal((true, false, true, true), (villain.IsWinner, hero.IsWinner, villain.WentToSd, hand.HasShowDown));
			Assert.Equal((true, true, true, false), (villain.OpenRaisedPreflop, hero.Did3betPreflop, villain.Called3betPreflop, villain.CalledOpenRaisePreflop));
			Assert.Equal("Villain One Hero", string.Join(" ", hand.Players.Where(x => x.DidVpip).Select(x => x.Nickname)));
			Assert.Same(villain, hand.FirstPlayerToAct);

			var threeBet = hand.GetStreetData(Streets.Preflop).Actions[1];
			// The big blind is 0.5. The pot is 0.75 in blinds + 1.5 open = 2.25, and the 4.5
			// three-bet is 9 BB.
			Assert.Equal((2.25, 1.5, 4.5, 9.0), (threeBet.PotBeforeAction, threeBet.AmountToCall, threeBet.AmountInvestedByAction, threeBet.AmountEffInBB));
			var turnBet = hand.GetStreetData(Streets.Turn).Actions[0];
			// Each player put in 10.5 before the turn (0.75 + 2 × 10.5 = 21.75), which leaves
			// villain 50 - 10.5 = 39.5.
			Assert.Equal((true, 39.5, 21.75), (turnBet.IsAllin, turnBet.EffStacksize, turnBet.PotBeforeAction));
			Assert.Same(hero, turnBet.NextPlayerToAct);
			// The straight was made on the turn: the all-in run-out can't change the winner.
			Assert.Equal(1.0, villain.WinAllInChance.Value, 6);
			Assert.Equal(0, villain.AllInEvDiff, 6);
			Assert.Equal(50, villain.AmountWonFromHero);
			// Next hand the button moves to BlindGuy's seat.
			Assert.Equal((Positions.CO, Positions.BB, 4), (hero.EstimatedPositionInNextHand, villain.EstimatedPositionInNextHand, hand.EstimatedActivePlayersCountInNextHand));
		}

		[Fact]
		public void TournamentAllinPreflop()
		{
			var hand = Process(Hh("StarsTourney"));
			var hero = hand.HeroPlayer;
			var alpha = hand.FindPlayer("Alpha");

			Assert.Equal((180.0, 3060.0, 2.2), (hand.M, hand.FinalPotSize, hand.TournamentInfo.BuyInWithRake));
			// The pot is 1500 + 1500 + 60 in blinds = 3060. The hero takes all of it, netting
			// 1560.
			Assert.Equal((1500.0, 1560.0, -1500.0, -60.0), (hero.InvestmentInHand, hero.AmountWonInHand, alpha.AmountWonInHand, hand.FindPlayer("Beta").AmountWonInHand));
			Assert.Equal((true, 3, 1.2, false), (alpha.TournamentInfo.LeftTournament, alpha.TournamentInfo.Place, alpha.TournamentInfo.Prize, hero.TournamentInfo.LeftTournament));
			Assert.Equal((Streets.Preflop, true, true), (alpha.AllinStreet.Value, hero.WentToSd, hand.HasShowDown));
			// QQ against AJo all-in preflop: about 72% of the pot is the queens' at the all-in.
			Assert.InRange(hero.WinAllInChance.Value, 0.66, 0.78);
			// The hero took the whole pot, so his EV difference is his share of 3060 minus 3060.
			// The two all-in players' differences cancel out.
			Assert.Equal(hero.WinAllInChance.Value * 3060 - 3060, hero.AllInEvDiff, 6);
			Assert.Equal(0, hero.AllInEvDiff + alpha.AllInEvDiff, 6);
		}

		[Fact]
		public void LiveHandInProgress()
		{
			var start = new StartHandLive
			{
				RoomId = (int)Rooms.PokerMaster, GameNumber = 7, TableName = "T", TableSize = 6, Currency = Currency.CNY,
				SBAmount = 0.5, BBAmount = 1,
				Seats = new List<PlayerSeatInfoLive>
				{
					new PlayerSeatInfoLive {SeatNmb = 1, Nickname = "Btn", Stacksize = 100, IsDealer = true},
					new PlayerSeatInfoLive {SeatNmb = 2, Nickname = "Sb", Stacksize = 100, PostedSmallBlind = true},
					new PlayerSeatInfoLive {SeatNmb = 4, Nickname = "Bb", Stacksize = 50, PostedBigBlind = true, IsHero = true}
				}
			};
			var hand = Hand.FromStartHandLive(start);
			ActionInHand Act(string nick, ActionTypes type, double amount) => new ActionInHand {Nickname = nick, Type = type, Amount = amount};
			// Bb's call of 2 adds to his posted 1 to meet the raise of 3.
			hand.StreetDatas.Add(new StreetData {Street = Streets.Preflop, Actions = {Act("Btn", ActionTypes.Raise, 3), Act("Sb", ActionTypes.Fold, 0), Act("Bb", ActionTypes.Call, 2)}});
			hand.StreetDatas.Add(new StreetData {Street = Streets.Flop, StreetBoardCards = "AhKd2c".GetCards(), Actions = {Act("Bb", ActionTypes.Check, 0), Act("Btn", ActionTypes.Bet, 4)}});
			hand.Process(new RegHelper_EveryoneFish());

			var btn = hand.FindPlayer("Btn");
			var bb = hand.FindPlayer("Bb");
			Assert.Equal("Btn:BTN Sb:SB Bb:BB", PositionsOf(hand));
			Assert.Equal(("AhKd2c", true, "Bb"), (hand.Board, hand.HasHero, hand.HeroPlayer.Nickname));
			Assert.Same(btn, hand.FirstPlayerToAct);
			Assert.Equal((true, true, true), (btn.OpenRaisedPreflop, bb.CalledOpenRaisePreflop, bb.WasHuOnFlop));
			var check = hand.GetStreetData(Streets.Flop).Actions[0];
			var bet = hand.LastAction;
			Assert.Same(btn, check.NextPlayerToAct);
			Assert.Same(bb, bet.NextPlayerToAct);
			// The pot before the bet is 3 + 3 + Sb's 0.5 = 6.5. Bb has 50 - 3 = 47 behind, the
			// shorter stack.
			Assert.Equal((6.5, 47.0, 4 / 6.5, 2), (bet.PotBeforeAction, bet.EffStacksizeInBB, bet.AmountToPot, hand.PlayersLeftCount));
			Assert.Equal(0, bb.ReturnedBet);
		}

		[Theory]
		// A check after folding.
		[InlineData("BigB: folds\n", "BigB: folds\nBigB: checks\n")]
		// The big blind acts before the small blind.
		[InlineData("BlindGuy: folds\nBigB: folds\n", "BigB: folds\nBlindGuy: folds\n")]
		// The button bets on the flop before the player out of position acts.
		[InlineData("Villain One: checks\nHero: bets $6\nVillain One: calls $6\n", "Hero: bets $6\nVillain One: calls $6\n")]
		public void BrokenHandIsRejected(string line, string brokenLine)
		{
			var hh = Hh("StarsCash");
			// Checks that the sample still holds the line, so each row really tests its broken
			// order.
			Assert.Contains(line, hh);

			Assert.Throws<InvalidHandDataException>(() => Process(hh.Replace(line, brokenLine)));
			Assert.Null(Hand.FromHandHistory(hh.Replace(line, brokenLine), null, new RegHelper_EveryoneFish()));
		}

		/// <summary>
		/// Heads-up, the dealer's seat is the small blind.
		/// </summary>
		[Theory]
		[InlineData(new[] {1, 2}, 1, false, "1:SB 2:BB")]
		[InlineData(new[] {1, 3, 5}, 3, true, "1:BB 3:Straddle 5:SB")]
		// The dealer's seat is empty: the player before it has the button.
		[InlineData(new[] {1, 2, 4, 5, 6, 9}, 3, false, "1:CO 2:BTN 4:SB 5:BB 6:MP1 9:MP2")]
		public void PositionsFromTheButton(int[] seats, int dealer, bool hasStraddle, string expected)
		{
			var positions = PositionsHelper.GetPositions(seats, dealer, hasStraddle, 9);

			// Sorted by seat, so the string does not depend on the order the positions come back
			// in.
			Assert.Equal(expected, string.Join(" ", positions.OrderBy(x => x.Key).Select(x => x.Key + ":" + x.Value)));
		}
	}
}
