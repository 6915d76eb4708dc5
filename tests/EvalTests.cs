using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Xunit;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
	/// <summary>
	/// Covers pair classification, board masks, hand-strength matching and bet sizing, all checked
	/// against one parsed hand history where a real hand is needed.
	/// </summary>
	public class EvalTests
	{
		private static List<Card> Cards(string str) => str.GetCards();

		/// <summary>
		/// CallerFilePath is filled in at compile time, so Data/Parse/StarsCash.txt is found next
		/// to this source file. CRLF is turned into LF so parsing doesn't depend on the checkout's
		/// line endings. Each call reads and parses the file again.
		/// </summary>
		private static Hand StarsCash([CallerFilePath] string path = "") => Hand.FromHandHistoryOrThrow(
			File.ReadAllText(Path.Combine(Path.GetDirectoryName(path), "Data", "Parse", "StarsCash.txt")).Replace("\r\n", "\n"), null, new RegHelper_EveryoneFish());

		/// <summary>
		/// A non-pair result becomes null, so its PairType is never compared and a miss is written
		/// as (null, 0).
		/// </summary>
		private static PairTypes? TypeOf(PairEvalRes res) => res.IsPair ? res.PairType : (PairTypes?) null;

		/// <summary>
		/// A null type with kicker 0 means the hero makes no pair of his own.
		/// </summary>
		[Theory]
		[InlineData("AhKd", "Kc7s2d", PairTypes.TopPair, 1)]
		[InlineData("Kh3d", "Kc9s8d7c5h", PairTypes.TopPair, 14)] // no hero kicker plays
		[InlineData("QhJd", "Kc7sJc", PairTypes.MiddlePair, 2)]
		[InlineData("Ah6d", "Kc6s2d", PairTypes.LowPair, 1)] // between the board cards, but below 7
		[InlineData("QsQd", "Jc7s2d", PairTypes.OverPair, 1)]
		[InlineData("8s8d", "Kc7s2d", PairTypes.PocketMiddlePair, 1)]
		[InlineData("5s5d", "Kc9s7d", PairTypes.PocketLowPair, 1)]
		[InlineData("Kh9d", "Kc7s7d", PairTypes.TopPair, 5)] // board pair left out
		[InlineData("7h7d", "KcKsKd2c3h", PairTypes.PocketMiddlePair, 1)] // full house by a pocket pair
		[InlineData("AhKd", "QcQs7d2h3c", null, 0)] // the board's pair only
		[InlineData("AhAd", "5c6s7d8h9c", null, 0)] // straight on board
		public void PairEvaluateClassifiesHoldemPair(string hero, string board, PairTypes? type, int kicker)
		{
			var boardCards = Cards(board);
			// Hero plus board and the board alone are evaluated apart, so a pair that lies only on
			// the board can be told from one the hero makes.
			var res = new PairEvaluate(Cards(hero), PokerHandEvaluator.Evaluate(Cards(hero).Concat(boardCards).ToList()), PokerHandEvaluator.Evaluate(boardCards)).GetPairType();
			Assert.Equal((type, kicker), (TypeOf(res), res.KickerIndex));
		}

		[Theory]
		[InlineData("AhKd7c2s", "Kc8s3d", PairTypes.TopPair, 1)]
		[InlineData("QhQd5c4s", "9c9s9d", PairTypes.OverPair, 1)] // pocket pair over board trips
		[InlineData("Ah8d3c2s", "KcKs8c", PairTypes.TopPair, 1)] // two pair with a paired board
		[InlineData("AhKd7c2s", "AcKs3d", null, 0)] // two pair from two unpaired pocket cards
		public void PairEvaluateOmahaClassifiesPair(string pocket, string board, PairTypes? type, int kicker)
		{
			// The pocket and board go in separately, because Omaha must use exactly two pocket
			// cards.
			var res = PairEvaluateOmaha.Evaluate(Cards(pocket), Cards(board), PokerHandEvaluator.EvaluateOmaha(Cards(pocket), Cards(board)));
			Assert.Equal((type, kicker), (TypeOf(res), res.KickerIndex));
		}

		[Fact]
		public void PairEvaluateOmahaRejectsHandOfThreePocketCards()
		{
			var pocket = Cards("AhKd7c2s");
			var board = Cards("Kc8s3d");
			// The general evaluator picks the best five of all seven cards. Here that is KdKc with
			// Ah, 8s and 7c, which uses three pocket cards (Ah, Kd, 7c), so the Omaha classifier
			// must refuse it.
			Assert.Throws<InvalidOperationException>(() => PairEvaluateOmaha.Evaluate(pocket, board, PokerHandEvaluator.Evaluate(pocket.Concat(board).ToList())));
		}

		/// <summary>
		/// An empty board gives no flags at all.
		/// </summary>
		[Theory]
		[InlineData("Jh9hTc", FlopBoard.HighCardJ | FlopBoard.SecondCardT | FlopBoard.ThirdCard9 | FlopBoard.ExactlyTwoCardsOfOneSuit | FlopBoard.AllThreeCardsInARow | FlopBoard.AnyTwoCardsAreConnected)]
		[InlineData("AhAd5c", FlopBoard.HighCardA | FlopBoard.SecondCard72 | FlopBoard.BoardPairedAboveThirdCard | FlopBoard.AllThreeCardsOfDifferrentSuit)]
		[InlineData("4c4d9s", FlopBoard.HighCard9 | FlopBoard.SecondCard72 | FlopBoard.BoardPairedBelowThirdCard | FlopBoard.AllThreeCardsOfDifferrentSuit)]
		[InlineData("5c5d5h", FlopBoard.HighCard72 | FlopBoard.ThreeOnBoard | FlopBoard.AllThreeCardsOfDifferrentSuit)]
		[InlineData("Kh8h6h", FlopBoard.HighCardK | FlopBoard.SecondCard8 | FlopBoard.ThirdCard72 | FlopBoard.AllThreeCardsOfOneSuit | FlopBoard.TwoCardsAreGapped)]
		[InlineData("", (FlopBoard) 0)]
		public void FlopMaskDescribesBoard(string board, FlopBoard expected)
		{
			Assert.Equal(expected, BoardToMaskConverter.GetFlopMask(new Board(board)));
		}

		/// <summary>
		/// A three-card board is no turn, so it gives no flags.
		/// </summary>
		[Theory]
		[InlineData("Jh9hTc8d", TurnBoard.TurnCard8 | TurnBoard.HighCardJ | TurnBoard.SecondCardT | TurnBoard.AllFourCardsInRow | TurnBoard.AtLeast2CardsWith1Gap)]
		[InlineData("2c2d2h2s", TurnBoard.xxxx | TurnBoard.TurnCard72 | TurnBoard.HighCard72 | TurnBoard.FourDifferentSuitOnBoard)]
		[InlineData("Ah5h3h2h", TurnBoard.TurnCard72 | TurnBoard.HighCardA | TurnBoard.SecondCard72 | TurnBoard.AllFourCardsOfOneSuit | TurnBoard.AtLeast2CardsWith1Gap | TurnBoard.AllFourCardsInRowWithGap)]
		[InlineData("Kh8h6cQh", TurnBoard.TurnCardQ | TurnBoard.HighCardK | TurnBoard.SecondCardQ | TurnBoard.TurnIsTheThirdCardOfSuit | TurnBoard.AtLeast2CardsWith1Gap)]
		[InlineData("7h8d9cKs", TurnBoard.TurnCardK | TurnBoard.TurnIsAnOverCard | TurnBoard.HighCardK | TurnBoard.SecondCard9 | TurnBoard.FourDifferentSuitOnBoard | TurnBoard.AtLeast2CardsWith1Gap)]
		[InlineData("7h8d9c", (TurnBoard) 0)]
		public void TurnMaskDescribesBoard(string board, TurnBoard expected)
		{
			Assert.Equal(expected, BoardToMaskConverter.GetTurnMask(new Board(board)));
		}

		/// <summary>
		/// A four-card board is no river, so it gives no flags.
		/// </summary>
		[Theory]
		[InlineData("Jh9hTc8d2s", RiverBoard.RiverCard72 | RiverBoard.HighCardJ | RiverBoard.SecondCardT | RiverBoard.FourCardsInARow)]
		[InlineData("AhAdAcAs2h", RiverBoard.xxxxy | RiverBoard.RiverCard72 | RiverBoard.HighCardA | RiverBoard.SecondCard72)]
		[InlineData("5h6h7c8d9h", RiverBoard.RiverIsOvercard | RiverBoard.RiverCard9 | RiverBoard.HighCard9 | RiverBoard.SecondCard8 | RiverBoard.ThirdCardToFlush | RiverBoard.StraightOnBoard | RiverBoard.FourCardsInARow)]
		[InlineData("KhKd5h5d5s", RiverBoard.xxxyy | RiverBoard.RiverCard72 | RiverBoard.HighCardK | RiverBoard.SecondCard72)]
		[InlineData("Ah9h6h3h2h", RiverBoard.RiverCard72 | RiverBoard.HighCardA | RiverBoard.SecondCard9 | RiverBoard.FiveFlushCardOnBoard)]
		[InlineData("7h8d9cKs", (RiverBoard) 0)]
		public void RiverMaskDescribesBoard(string board, RiverBoard expected)
		{
			Assert.Equal(expected, BoardToMaskConverter.GetRiverMask(new Board(board)));
		}

		/// <summary>
		/// All items are wrapped in one card, in the order given.
		/// </summary>
		private static HandStrengthProxy Proxy(params ProtoObject[] items) => new HandStrengthProxy(new HandStrengthCard { Items = items.ToList() });

		[Fact]
		public void HandStrengthAnalyzerChecksEachPlayerOfHand()
		{
			var analyzer = new HandStrengthAnalyzer(StarsCash());
			var proxy = Proxy(new HandStrengthCardCell { TurnHandValueMask = HandValues.Straight, FlopBoardMask = FlopBoard.AllThreeCardsOfDifferrentSuit });
			// Each result pairs Case (the filter hit) with Opp (the filter could be judged for
			// that player).
			var results = new[] { "Villain One", "Hero", "BigB" }.Select(x => analyzer.CheckHandForFilter(proxy, x)).Select(x => (x.Case, x.Opp));
			// Villain's T9 straightened on the turn; Hero's cards were known, BigB's were not.
			Assert.Equal(new[] { (true, true), (false, true), (false, false) }, results);
			// HitsCase yields only the Case half.
			Assert.Equal((true, false), (analyzer.HitsCase(proxy, "Villain One"), analyzer.HitsCase(proxy, "Hero")));
			// A nickname that isn't in the hand throws and is not treated as a miss.
			Assert.Throws<KeyNotFoundException>(() => analyzer.CheckHandForFilter(proxy, "Nobody"));
		}

		[Theory]
		// card: [0] & ![1]; [0] = flop top pair or set; [1] = a monotone flop (board cell) or a flop set (hand-value cell)
		[InlineData(HandValues.TopPairTopKicker, FlopBoard.ExactlyTwoCardsOfOneSuit, true, true, true)]
		[InlineData(HandValues.TopPairTopKicker, FlopBoard.AllThreeCardsOfOneSuit, true, false, false)] // a negated board hit is no opportunity
		[InlineData(HandValues.MiddlePair, FlopBoard.ExactlyTwoCardsOfOneSuit, true, false, true)]
		[InlineData((HandValues) 0, FlopBoard.ExactlyTwoCardsOfOneSuit, true, false, false)] // unknown cards
		[InlineData(HandValues.Set, FlopBoard.ExactlyTwoCardsOfOneSuit, false, false, true)] // a negated hand value stays an opportunity
		public void HandStrengthComparesExpressionOfCells(HandValues flopValue, FlopBoard flop, bool negatedIsBoardCell, bool isCase, bool isOpp)
		{
			// The expression is [0]&![1]. Only the kind of the negated cell changes, so the data
			// rows show how a negated board hit and a negated hand value differ in Opp.
			var negated = negatedIsBoardCell ? new HandStrengthCardCell { FlopBoardMask = FlopBoard.AllThreeCardsOfOneSuit } : new HandStrengthCardCell { FlopHandValueMask = HandValues.Set };
			var proxy = Proxy(new HandStrengthCardCell { FlopHandValueMask = HandValues.TopPairTopKicker | HandValues.Set }, new HandStrengthCardOperator { Operator = HandStrengthOperators.AndNot }, negated);
			var mask = new HandHsMask { FlopHandValueMask = flopValue, FlopBoardMask = flop };
			var result = HandStrengthAnalyzer.Compare(proxy, mask);
			Assert.Equal((isCase, isOpp), (result.Case, result.Opp));
			// HitCase must agree with the Case half of Compare.
			Assert.Equal(isCase, HandStrengthAnalyzer.HitCase(proxy, mask));
		}

		/// <summary>
		/// ToPot and InBB are always opposite, so an amount range is either a pot fraction or big
		/// blinds. The stack-size range is left unbounded, so only the amount and the all-in flags
		/// decide.
		/// </summary>
		private static BetSizingOption Option(ActionTypes type, Streets street, bool toPot, double left, double right, bool allin = false, bool notAllin = false) => new BetSizingOption
		{
			ActionType = type, HandStage = street.ToHandStage(), ToPot = toPot, InBB = !toPot, AmountRange = new Range(left, right), StacksizeToXRange = Range.ZeroToInf, IsAllin = allin, NotAllin = notAllin
		};

		/// <summary>
		/// The index is the action's position in that street's Actions list.
		/// </summary>
		[Theory]
		[InlineData(Streets.Preflop, 1, ActionTypes.Raise, false, 8, 10, false, false, true)] // Hero's 3-bet to 9 BB
		[InlineData(Streets.Preflop, 1, ActionTypes.Raise, false, 10, 12, false, false, false)]
		[InlineData(Streets.Preflop, 4, ActionTypes.Call, false, 8, 10, false, false, true)] // a call is sized by the 3-bet it faces
		[InlineData(Streets.Preflop, 2, ActionTypes.Fold, false, 8, 10, false, false, true)]
		[InlineData(Streets.Flop, 0, ActionTypes.Bet, true, 0.5, 0.75, false, false, false)] // a check is no bet
		[InlineData(Streets.Flop, 1, ActionTypes.Bet, true, 0.5, 0.75, false, false, true)] // $6 into $9.75
		[InlineData(Streets.Turn, 0, ActionTypes.Bet, false, 0, 100, true, false, true)] // all-in bet
		[InlineData(Streets.Turn, 0, ActionTypes.Bet, false, 0, 100, false, true, false)]
		[InlineData(Streets.Turn, 1, ActionTypes.Call, false, 0, 100, true, false, true)] // call of an all-in
		public void BetSizingMatchesActionCase(Streets street, int index, ActionTypes type, bool toPot, double left, double right, bool allin, bool notAllin, bool expected)
		{
			var hand = StarsCash();
			var action = hand.GetStreetData(street).Actions[index];
			Assert.Equal(expected, BetSizingHelper.ActionHitCase(action, Option(type, street, toPot, left, right, allin, notAllin), hand.GetPlayer(action.Nickname)));
		}

		[Theory]
		[InlineData(Streets.Flop, 0, ActionTypes.Bet, true, 0.5, 0.75, true)] // the check could have been such a bet
		[InlineData(Streets.Flop, 0, ActionTypes.Raise, true, 0, 100, false)]
		[InlineData(Streets.Preflop, 2, ActionTypes.Raise, false, 0, 100, true)] // BlindGuy could raise to 15-50 BB
		[InlineData(Streets.Preflop, 2, ActionTypes.Raise, false, 10, 12, false)]
		[InlineData(Streets.Turn, 1, ActionTypes.Raise, false, 0, 100, false)] // no raise over an all-in
		[InlineData(Streets.Preflop, 4, ActionTypes.Fold, false, 8, 10, true)]
		public void BetSizingMatchesActionOpportunity(Streets street, int index, ActionTypes type, bool toPot, double left, double right, bool expected)
		{
			var hand = StarsCash();
			var action = hand.GetStreetData(street).Actions[index];
			// Unlike ActionHitCase, this also gets the whole hand, since what a player could have
			// done depends on the earlier actions.
			Assert.Equal(expected, BetSizingHelper.ActionHitOpp(action, Option(type, street, toPot, left, right), hand.GetPlayer(action.Nickname), hand));
		}
	}
}
