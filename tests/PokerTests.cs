using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Poker.Entities;

namespace CalsaLia.Tests
{
	public class PokerTests
	{
		private static List<Card> Cards(string str) => str.GetCards();

		/// <summary>
		/// Covering means the other range lies inside this one, give or take the tolerance;
		/// intersecting means they share any point. Row three covers because both ends miss by
		/// 1e-6, under 1e-05. Row four intersects because 10.0005 is within 0.001 of 10. Row five's
		/// gap of 1 is beyond 0.001.
		/// </summary>
		[Theory]
		// this range, other range, tolerance, this covers other, they intersect
		[InlineData(0, double.PositiveInfinity, 2, 10, 0, true, true)]
		[InlineData(2, 10, 0, double.PositiveInfinity, 0, false, true)]
		[InlineData(2, 10, 1.999999, 10.000001, 1e-05, true, true)]
		[InlineData(2, 10, 10.0005, 20, 0.001, false, true)]
		[InlineData(2, 10, 11, 20, 0.001, false, false)]
		public void RangeOverlapsMeansCoversAndIntersectMeansShares(double l1, double r1, double l2, double r2, double tolerance, bool covers, bool intersects)
		{
			var range = new Range(l1, r1);
			var other = new Range(l2, r2);
			Assert.Equal(covers, range.Overlaps(other, tolerance));
			Assert.Equal(covers, range.Contains(other, tolerance));
			Assert.Equal(intersects, range.Intersect(other, tolerance));
			// Without a tolerance Overlaps is exact, so row three's overshoot of 1e-6 no longer
			// counts.
			Assert.Equal(covers && tolerance == 0, range.Overlaps(other));
		}

		[Fact]
		public void RangeContainsValueWithinTolerance()
		{
			var range = new Range(1, 5);
			// 5.000001 is 1e-6 past the end: inside a tolerance of 1e-05, outside the exact range.
			Assert.True(range.Contains(5.000001, 1e-05));
			Assert.False(range.Contains(5.000001));
			Assert.False(range.Contains(0.9, 1e-05));
			Assert.True(Range.ZeroToInf.Contains(1e12));
		}

		/// <summary>
		/// With six active the BB is in position on the SB, and heads-up this flips. With a
		/// straddle the straddle is in position on the BB and the CO on the straddle, but the SB is
		/// not.
		/// </summary>
		[Theory]
		[InlineData(Positions.Straddle, Positions.BB, 6, true, true)]
		[InlineData(Positions.CO, Positions.Straddle, 6, true, true)]
		[InlineData(Positions.SB, Positions.Straddle, 6, true, false)]
		[InlineData(Positions.SB, Positions.BB, 2, false, true)]
		[InlineData(Positions.BB, Positions.SB, 2, false, false)]
		[InlineData(Positions.BB, Positions.SB, 6, false, true)]
		[InlineData(Positions.SB, Positions.CO, 6, false, false)]
		[InlineData(Positions.BTN, Positions.CO, 6, false, true)]
		[InlineData(Positions.CO, Positions.BTN, 6, false, false)]
		[InlineData(Positions.UTG, Positions.BB, 6, false, true)]
		public void IsInPositionFollowsStraddleHeadsUpAndSeatRules(Positions pos, Positions hero, int active, bool straddle, bool expected)
		{
			Assert.Equal(expected, pos.IsInPosition(hero, active, straddle));
		}

		/// <summary>
		/// A run of adjacent positions collapses to "first-last" and separate ones are
		/// comma-joined. None gives null rather than an empty string.
		/// </summary>
		[Theory]
		[InlineData(Positions.MP2 | Positions.CO | Positions.BTN, "MP2-BTN")]
		[InlineData(Positions.SB | Positions.BB, "SB,BB")]
		[InlineData(Positions.UTG | Positions.CO | Positions.BB, "UTG,CO,BB")]
		[InlineData(Positions.BTN, "BTN")]
		[InlineData(Positions.None, null)]
		public void ToStringRepresentationJoinsRunsOfSeats(Positions positions, string expected)
		{
			Assert.Equal(expected, positions.ToStringRepresentation());
		}

		[Fact]
		public void PositionSeatArithmetic()
		{
			Assert.Equal(Positions.BB, Positions.MP1.GetNextPosition(6, false));
			Assert.Equal(Positions.Straddle, Positions.MP2.GetNextPosition(6, true));
			Assert.Equal(Positions.MP2, Positions.CO.GetPositionShifted(5, 6, false));
			Assert.Equal(Positions.Straddle, Positions.BB.GetNextPositionToTheLeft(6, true));
			// UTG through MP1 form one run, and BTN stands alone.
			Assert.Equal("UTG-MP1,BTN", (Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.BTN).GetDescription());
			// At six seats MP1 is abbreviated as UTG.
			Assert.Equal("UTG", Positions.MP1.ToPosAbbr(6));
			Assert.Equal(Positions.Straddle, "straddle".ToPosition());
			// Only a single position name parses; a list throws.
			Assert.Throws<ArgumentException>(() => "BB,SB".ToPosition());
		}

		[Fact]
		public void EveryActionRowIsNamedByItsStamp()
		{
			// Each row round-trips through its own name.
			foreach (var row in ActionRowsHelper.AvailablePreflopRowsExceptNone)
				Assert.Equal(row, ActionRowsHelper.ToPreflopActionRow(row.ToString()));
			foreach (var row in ActionRowsHelper.AvailablePostflopRowsExceptNone)
				Assert.Equal(row, ActionRowsHelper.ToPostflopActionRow(row.ToString()));
		}

		[Fact]
		public void ActionStampsAreTrimmedAndUnknownOnesThrow()
		{
			// A trailing call is dropped from the stamp, and a blank stamp is None. A stamp that
			// matches no row throws.
			Assert.Equal(PreflopActionRows.RRR, ActionRowsHelper.ToPreflopActionRow("RRRC"));
			Assert.Equal(PreflopActionRows.X, ActionRowsHelper.ToPreflopActionRow("XC"));
			Assert.Equal(PreflopActionRows.None, ActionRowsHelper.ToPreflopActionRow(" "));
			Assert.Throws<InvalidOperationException>(() => ActionRowsHelper.ToPreflopActionRow("CX"));
			Assert.Throws<InvalidOperationException>(() => ActionRowsHelper.ToPostflopActionRow("XX"));
			// StartsWith compares stamps as prefixes: XCF begins with XC, but RC does not begin
			// with the longer RCF.
			Assert.True(PostflopActionRows.XCF.StartsWith(PostflopActionRows.XC));
			Assert.False(PreflopActionRows.RC.StartsWith(PreflopActionRows.RCF));
			// Each letter expands to one action: X check, B bet, R raise, F fold.
			Assert.Equal("Check Bet Raise", ActionRowsHelper.ActionStampToFullActionsString("XBR"));
			Assert.Equal(new[] { ActionTypes.Bet, ActionTypes.Fold }, ActionRowsHelper.ActionStampToActionTypes("BF").ToArray());
		}

		[Theory]
		[InlineData("FF", PreflopActionFacing.Unopened)]
		[InlineData("FX", PreflopActionFacing.BlindPostersOutOfQueue)]
		[InlineData("FC", PreflopActionFacing.OneLimper)]
		[InlineData("CX", PreflopActionFacing.TwoOrMoreLimpers)]
		[InlineData("RCF", PreflopActionFacing.RaiseAndOneCall)]
		[InlineData("RCC", PreflopActionFacing.RaiseAndTwoOrMoreCalls)]
		[InlineData("RR", PreflopActionFacing.TwoRaises)]
		[InlineData("CR", PreflopActionFacing.Other)]
		public void PreflopActionFacingReadsTheStamp(string stamp, PreflopActionFacing expected)
		{
			Assert.Equal(expected, PreflopActionFacingHelper.ActionStampToPreflopActionFacing(stamp));
		}

		[Theory]
		// hold'em: best five of the seven cards
		[InlineData("AhKhQhJhTh2c3d", PokerHands.StraightFlush, 14, 0)]
		[InlineData("Ah2c3d4s5h9cKd", PokerHands.Straight, 5, 0)]
		[InlineData("AhAdAcKsKdKh2c", PokerHands.FullHouse, 14, 13)]
		[InlineData("9h8h2h5h7hTcJc", PokerHands.Flush, 9, 8)]
		[InlineData("KcQdKh7s7d2c3h", PokerHands.TwoPairs, 13, 7)]
		[InlineData("KcQdKh7s", PokerHands.Pair, 13, 12)]
		public void HoldemHandIsTheBestFiveCards(string cards, PokerHands type, int top, int second)
		{
			// In the second row the ace plays low, so the straight tops at 5. Three aces over
			// three kings is aces full of kings. The four-card row shows fewer than seven cards
			// evaluate, with Q as the second card.
			var hand = PokerHandEvaluator.Evaluate(Cards(cards));
			Assert.Equal(type, hand.Type);
			Assert.Equal(top, hand.TopCardNmb);
			Assert.Equal(second, hand.SecondCardNmb);
			// Extra cards never stay in the made hand.
			Assert.True(hand.Cards.Count <= 5);
		}

		[Theory]
		// pocket, board: exactly two pocket and three board cards play
		[InlineData("AhKhQhJh", "2h3h9c8d5s", PokerHands.HighCard, 14)]
		[InlineData("AsKd7c2h", "QsJsTs9s4d", PokerHands.Straight, 14)]
		[InlineData("AhAdKcKd", "Ac7s7h2c3d", PokerHands.FullHouse, 14)]
		public void OmahaHandUsesTwoPocketCards(string pocket, string board, PokerHands type, int top)
		{
			// Row one has four pocket hearts but only two on board, so there is no flush and no
			// pair: ace high. In row two only As is a spade, so no flush, but AK with QJT makes
			// the ace-high straight. In row three AA joins Ac and the board sevens, and the pocket
			// kings go unused.
			var hand = PokerHandEvaluator.EvaluateOmaha(Cards(pocket), Cards(board));
			Assert.Equal(type, hand.Type);
			Assert.Equal(top, hand.TopCardNmb);
			// Exactly two of the evaluated cards come from the pocket.
			Assert.Equal(2, hand.Cards.Count(Cards(pocket).Contains));
		}

		[Fact]
		public void CardParsing()
		{
			Assert.True(Card.TryParse("Ah", out var ace));
			Assert.Equal(14, ace.Rank);
			Assert.Equal(Suits.Hearts, ace.Suit);
			Assert.Equal("Ah", ace.ToString());
			// Ranks must be upper case, and a single character gives null instead of throwing.
			Assert.False(Card.TryParse("ah", out _));
			Assert.Null(Card.TryParse("A"));
			Assert.True(Card.TryParse('T', 'c', out var ten) && ten.Rank == 10 && ten.Suit == Suits.Clubs);
			// Spaces and commas between cards are skipped.
			Assert.Equal("AhKd2c", Cards("Ah Kd,2c").ToCardsString());
			// A card built from rank and suit has the same mask as the parsed one, while a
			// different suit changes the mask.
			Assert.Equal(Card.UnfilledCard(14, Suits.Hearts).Mask, ace.Mask);
			Assert.NotEqual(ace.Mask, new Card("As").Mask);
			Assert.True(new Card("Kd").CompareTo(ace) < 0);
			Assert.Throws<ArgumentException>(() => new Card("Xh"));
		}

		[Fact]
		public void PocketCardsParseAndFindTheirPreflopCell()
		{
			// Four cards parse as Omaha; a repeated card or only three cards give null.
			Assert.IsType<PocketCardsOmaha>("AhKdQc2s".TryParsePocketCards());
			Assert.Null("AhAh".TryParsePocketCards());
			Assert.Null("AhKdQc".TryParsePocketCards());
			var holdem = Assert.IsType<PocketCardsHoldem>("Ah Js".TryParsePocketCards());
			Assert.Equal("AhJs", holdem.AbbreviationAhJs);
			// row*13 + col, ace first: suited above the diagonal, offsuit below
			Assert.Equal(3 * 13, holdem.GetPreflopCellNmb());
			// AJo: J is row 3 and A column 0, giving 39. AKs is row 0, column 1. 22 is the last
			// cell, 168.
			Assert.Equal(1, new PocketCardsHoldem("AsKs").GetPreflopCellNmb());
			Assert.Equal(12 * 13 + 12, new PocketCardsHoldem("2s2d").GetPreflopCellNmb());
			var range = new PreflopRangeHoldem();
			range.AddHandNumber(holdem.GetPreflopCellNmb());
			// KsAs lands in the same cell as AsKs, whatever the card order.
			range.AddHandNumber(new PocketCardsHoldem("KsAs").GetPreflopCellNmb());
			range.AddHandNumber(new PocketCardsHoldem("2s2d").GetPreflopCellNmb());
			Assert.Equal("AKs, AJo, 22", range.ToRangeString());
		}

		/// <summary>
		/// The part before the underscore names the room. An unknown prefix or no underscore gives
		/// null.
		/// </summary>
		[Theory]
		[InlineData("888_Table 12", Rooms.Pacific)]
		[InlineData("WPN_OSS - 103", Rooms.WinningPokerNetwork)]
		[InlineData("XX_Table", null)]
		[InlineData("Table", null)]
		public void ConvertedTableNameNamesTheRoom(string tableName, Rooms? expected)
		{
			Assert.Equal(expected, PlanetConverterHelper.ReadRoomConvertedFrom(tableName));
		}

		[Fact]
		public void CurrenciesConvertThroughDollars()
		{
			// These are shared config settings and stay changed after the test. 10 euro is 11
			// dollars, which is 11 / 1.25 = 8.8 pounds.
			ConfigCurrencies.I.EuroToUsdRatio = 1.1;
			ConfigCurrencies.I.PountToUsdRatio = 1.25;
			Assert.Equal(8.8, 10.0.ConvertCurrencies(Currencies.Euro, Currencies.Pound), 6);
			Assert.Equal(5, 5.0.ConvertCurrencies(Currencies.Chips, Currencies.Chips));
			// Chips have no dollar value, so they convert to 0.
			Assert.Equal(0, 5.0.ConvertCurrencies(Currencies.Chips, Currencies.Dollar));
			Assert.Equal(Currencies.Euro, "€".ReadCurrency());
			Assert.Throws<InvalidOperationException>(() => AmountUnits.Chip.ToCurrencyOrCatch());
		}
	}
}
