using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
	/// <summary>
	/// Covers action overlap and default checks, both boolean expression evaluators, hand-value
	/// masks and a protobuf round trip of a full filter.
	/// </summary>
	public class FilterTests
	{
		public FilterTests()
		{
			// Proto metadata is loaded before each test, before anything is serialized.
			ModelModule.LoadProtoMetadata();
		}

		private static ActionInFilter VillainRaise(double left, double right) =>
			ActionInFilter.Build().Villain.Raise.Build().SetBetSizing(left, right).PrepareToOverlapCheking();

		/// <summary>
		/// An overlap needs this action's range to contain the other's. No range here covers any
		/// range, but a bounded range never covers an unbounded one, and a player's action never
		/// overlaps a villain's.
		/// </summary>
		[Theory]
		// this bet size, other bet size (null: no parameter), other is the player's, overlaps
		[InlineData(2.0, 3.0, 2.0, 2.5, false, true)]
		[InlineData(2.0, 3.0, 2.0, 4.0, false, false)]
		[InlineData(2.0, 3.0, null, null, false, false)]
		[InlineData(null, null, 2.0, 4.0, false, true)]
		[InlineData(2.0, 3.0, 2.0, 2.5, true, false)]
		public void ActionOverlapsWhenItsRangesCoverTheOthers(double? l1, double? r1, double? l2, double? r2, bool otherIsPlayers, bool overlaps)
		{
			var action = l1 == null ? ActionInFilter.Build().Villain.Raise.Build().PrepareToOverlapCheking() : VillainRaise(l1.Value, r1.Value);
			var other = l2 == null ? ActionInFilter.Build().Villain.Raise.Build().PrepareToOverlapCheking() : VillainRaise(l2.Value, r2.Value);
			other.IsPlayersAction = otherIsPlayers;

			Assert.Equal(overlaps, action.Overlaps(other));
		}

		[Fact]
		public void ActionIsDefaultUntilNarrowed()
		{
			var action = new ActionInFilter(ActionTypes.Call, true);
			action.Positions = PositionExtensions.AllPositions;
			// IsDefault holds only while every position is allowed and no parameter is set.
			Assert.True(action.IsDefault());

			action.Positions = Positions.BTN;
			Assert.False(action.IsDefault());
			Assert.False(ActionInFilter.Build().Player.Call.With(ActionParameters.IsLimp, 1).Build().IsDefault());
			Assert.False(new ActionInFilter(ActionTypes.Call, true) { PositionsDeprecated = Positions.BTN }.IsDefault()); // stored before PositionsUpdated
		}

		/// <summary>
		/// ! binds tighter than &amp;, and &amp; tighter than |, so False|True&amp;False reads as
		/// False|(True&amp;False), which is false. Literals ignore case and a blank expression is
		/// true.
		/// </summary>
		[Theory]
		[InlineData("True&!False", true)]
		[InlineData("False|True&False", false)]
		[InlineData("!(True&False)&(false|TRUE)", true)]
		[InlineData("!!False|!True", false)]
		[InlineData(" ", true)]
		public void ExpressionEvaluatesWithNotAndOrPrecedence(string expression, bool expected)
		{
			Assert.Equal(expected, HandStrengthExpressionHelper.Evaluate(expression));
		}

		[Theory]
		[InlineData("True&")]
		[InlineData("(True|False")]
		[InlineData("True False")]
		public void MalformedExpressionThrows(string expression)
		{
			Assert.Throws<FormatException>(() => HandStrengthExpressionHelper.Evaluate(expression));
		}

		/// <summary>
		/// A pair or two pair lying only on the board is no made hand. A street the board hasn't
		/// reached gives 0. For Omaha, AhAd with the Ac on board gives a set.
		/// </summary>
		[Theory]
		[InlineData("AhKd", "Ac7s2d", Streets.Flop, false, HandValues.TopPairTopKicker)]
		[InlineData("9h9d", "Ts8c2h", Streets.Flop, false, HandValues.PocketMiddlePair)]
		[InlineData("QhJh", "Th9h2c", Streets.Flop, false, HandValues.NoMadeHand | HandValues.OpenEndedStraightDraw | HandValues.FlushDraw)]
		[InlineData("7c7d", "7hKd2s", Streets.Flop, false, HandValues.Set)]
		[InlineData("Ah5c", "AdAs5d", Streets.Flop, false, HandValues.FullHouse)]
		[InlineData("2h3c", "AdAsKdKh9c", Streets.River, false, HandValues.NoMadeHand)]
		[InlineData("AhKd", "Ac7s2d", Streets.Turn, false, (HandValues)0)]
		[InlineData("AhAdKsQs", "Ac7s2d", Streets.Flop, true, HandValues.Set)]
		public void HandValueMaskOfHoleCardsOnStreet(string pocket, string board, Streets street, bool isOmaha, HandValues expected)
		{
			Assert.Equal(expected, HandValueEvaluator.GetHandValueMask(pocket.GetCards(), new Board(board), street, isOmaha));
		}

		[Fact]
		public void FreshDisplayOptionsAreDefaultAndHitOnHandStart()
		{
			var options = new DisplayOptions();
			Assert.True(options.IsDefault());
			Assert.True(options.CanHitOnHandStart());
			Assert.False(options.CanMissOnStartButHitOnAction());
			Assert.False(options.HasDynamicOpitons());

			// Any filter to hit makes the options non-default and moves the hit from the hand
			// start to an action.
			options.FiltersToHit.Add(7);
			Assert.False(options.IsDefault());
			Assert.False(options.CanHitOnHandStart());
			Assert.True(options.CanMissOnStartButHitOnAction());
		}

		[Fact]
		public void FilterSurvivesProtobufRoundTrip()
		{
			var action = ActionInFilter.Build().Player.Raise.Build().SetBetSizing(2, 3);
			action.Positions = Positions.BTN | Positions.CO;
			var filter = new Filter
			{
				Id = 12,
				Name = "Steal",
				BuildSecondDiagram = false,
				Streets = { new StreetFilterOptions { Street = Streets.Flop, ActionRows = { new ActionRow { Actions = { action } } } } },
				HandStregth = new HandStrengthFilter
				{
					IsFullPreflopRange = false,
					Card = new HandStrengthCard
					{
						Items =
						{
							new HandStrengthCardCell { FlopHandValueMask = HandValues.Set },
							new HandStrengthCardOperator { Operator = HandStrengthOperators.AndNot },
							new HandStrengthCard { Items = { new HandStrengthCardCell { RiverBoardMask = RiverBoard.Low_Smaller_T }, new HandStrengthCardOperator { Operator = HandStrengthOperators.Or }, EveryBoardFlag() } }
						}
					}
				}
			};
			// The value is written under MaxBB and read back further down under BBHiddenRight.
			filter.HandOptions.Add(HandOptionParameters.MaxBB, 0.5);
			string path = Path.Combine(Path.GetTempPath(), "FilterTests.filter");

			ProtoHelper.SerializeToFile(path, filter);
			var loaded = ProtoHelper.DeserializeFromFile<Filter>(path);

			Assert.Equal("Steal", loaded.Name);
			Assert.False(loaded.BuildSecondDiagram);
			Assert.False(loaded.HandStregth.IsFullPreflopRange);
			Assert.Equal(0.5, loaded.HandOptions[HandOptionParameters.BBHiddenRight]);
			var loadedAction = loaded.GetAllActions().Single();
			Assert.Equal(Positions.BTN | Positions.CO, loadedAction.Positions);
			// SetBetSizing(2, 3) keeps its right bound in AmountInBBRight.
			Assert.Equal(3, loadedAction.Pars[ActionParameters.AmountInBBRight]);
			Assert.True(loaded.DependsOnBoard());
			Assert.False(loaded.IsPreflopFilter());
			var proxy = new HandStrengthProxy(loaded.HandStregth.Card);
			// The nested card reads as a bracketed group, AndNot reads as &!, and cells are named
			// by their order.
			Assert.Equal("[0]&!([1]|[2])", proxy.Exression);
			Assert.Equal(RiverBoard.RiverCard72, proxy.Cells["[1]"].RiverBoardMask);
			var every = EveryBoardFlag();
			Assert.Equal(every.FlopBoardMask, proxy.Cells["[2]"].FlopBoardMask);
			Assert.Equal(every.TurnBoardMask, proxy.Cells["[2]"].TurnBoardMask);
			Assert.Equal(every.RiverBoardMask, proxy.Cells["[2]"].RiverBoardMask);
		}

		/// <summary>
		/// ORs every defined flag, so the round trip covers each bit of all three board masks.
		/// </summary>
		private static HandStrengthCardCell EveryBoardFlag() => new HandStrengthCardCell
		{
			FlopBoardMask = Enum.GetValues(typeof(FlopBoard)).Cast<FlopBoard>().Aggregate((a, b) => a | b),
			TurnBoardMask = Enum.GetValues(typeof(TurnBoard)).Cast<TurnBoard>().Aggregate((a, b) => a | b),
			RiverBoardMask = Enum.GetValues(typeof(RiverBoard)).Cast<RiverBoard>().Aggregate((a, b) => a | b)
		};
	}
}
