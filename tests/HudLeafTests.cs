using System;
using System.Collections.Generic;
using Xunit;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
	public class HudLeafTests
	{
		[Theory]
		[InlineData(null, null)]
		[InlineData(15.0, "#FF0000")] // in both ranges: the first listed wins
		[InlineData(30.0, "#00FF00")]
		[InlineData(80.0, null)]
		public void StatColourIsTheFirstRangeHoldingTheValue(double? value, string colour)
		{
			// The ranges overlap from 10 to 20. No value, or a value outside both ranges, gets no
			// colour.
			var ranges = new List<ColorRange>
			{
				new ColorRange { Range = new Range(0, 20), Color = "#FF0000" },
				new ColorRange { Range = new Range(10, 50), Color = "#00FF00" }
			};
			Assert.Equal(colour, ColorRangesHelper.GetColor(ranges, value));
		}

		/// <summary>
		/// A 13 × 13 grid numbered row by row from aces, cell = row × 13 + column, with suited
		/// hands above the diagonal and offsuit below. So 13 (K row, A column) is AKo and 27 = 2 ×
		/// 13 + 1 is KQo. A pair weighs 6 combos, suited 4, offsuit 12.
		/// </summary>
		[Theory]
		[InlineData(0, "AA", "AhAd", 6)]
		[InlineData(1, "AKs", "AhKh", 4)]
		[InlineData(13, "AKo", "AhKd", 12)]
		[InlineData(27, "KQo", "KsQc", 12)]
		[InlineData(168, "22", "2c2d", 6)]
		public void PreflopCellsRunRowByRowFromAces(int cell, string abbr, string cards, int combos)
		{
			Assert.Equal(abbr, cell.ToPreflopCellAbbr());
			Assert.Equal(cell, PreflopDiagramHelper.GetCellNmbFromAJs(abbr));
			Assert.Equal(cell, PreflopDiagramHelper.GetCellNmb(cards));
			Assert.Equal(combos, PreflopDiagramHelper.GetCellWeight(cell));
		}

		[Fact]
		public void StackChangesReachOnlyThatPlayersSubscribers()
		{
			var aggregator = new PlayerStacksizeDataChangedEventAggregator();
			var got = new List<string>();
			Action<PlayerInHand> handler = p => got.Add(p.Nickname + "@" + p.InitialStacksize);
			aggregator.Subscribe(new NicknameRoom("Ann", Rooms.PokerStars), handler);
			aggregator.Subscribe(new NicknameRoom("Dealer", Rooms.PokerStars), handler);

			// Only Ann in the PokerStars room comes through. Ann in another room, unsubscribed Bob
			// and the subscribed Dealer get nothing.
			aggregator.OnStacksizeDataChanged(new PlayerInHand(null) { Nickname = "Ann", InitialStacksize = 100 }, Rooms.PokerStars);
			aggregator.OnStacksizeDataChanged(new PlayerInHand(null) { Nickname = "Ann", InitialStacksize = 50 }, Rooms.PartyPoker);
			aggregator.OnStacksizeDataChanged(new PlayerInHand(null) { Nickname = "Bob", InitialStacksize = 70 }, Rooms.PokerStars);
			aggregator.OnStacksizeDataChanged(new PlayerInHand(null) { Nickname = "Dealer", InitialStacksize = 1 }, Rooms.PokerStars);

			Assert.Equal(new[] { "Ann@100" }, got);
		}

		[Theory]
		[InlineData(false, new[] { 1 }, false)]        // every required filter must hit
		[InlineData(false, new[] { 1, 4, 2 }, true)]   // only all excluded filters together hide
		[InlineData(false, new[] { 1, 4, 2, 3 }, false)]
		[InlineData(true, new[] { 4 }, true)]          // OR: one required filter is enough
		[InlineData(true, new[] { 4, 3 }, false)]      // OR: any excluded filter hides
		public void DynamicOptionsFollowHitFilters(bool or, int[] hit, bool shown)
		{
			var options = new DisplayOptions { HideWhenPlayerFolded = true, FiltersToHit = { 1, 4 }, ExcludingFilters = { 2, 3 } };
			options.IsIncludingFiltersOR = options.IsExcludingFiltersOR = or;
			// On the flop with three players left and nobody folded, only the hit filters decide.
			var data = new PlayerDynamicDisplayData { CurrentStreet = Streets.Flop, PlayersLeftCount = 3, HitedDisplayFiltersIds = new HashSet<int>(hit) };
			Assert.Equal(shown, DisplayOptionsHelper.HitsDynamicOptions(options, data));
		}

		[Theory]
		[InlineData(Streets.Flop, 2, 10, 12, false, true)]  // 2-10 players left means any number
		[InlineData(Streets.Flop, 2, 3, 5, false, false)]
		[InlineData(Streets.Turn, 2, 10, 3, false, false)]  // not shown on the turn
		[InlineData(Streets.Flop, 2, 10, 3, true, false)]   // folded
		public void DynamicOptionsFollowStreetPlayersLeftAndFold(Streets street, double left, double right, int playersLeft, bool folded, bool shown)
		{
			var options = new DisplayOptions { HideWhenPlayerFolded = true, ShowOnTurn = false, PlayersLeftRange = new Range(left, right) };
			var data = new PlayerDynamicDisplayData { CurrentStreet = street, PlayersLeftCount = playersLeft, IsFolded = folded };
			Assert.Equal(shown, DisplayOptionsHelper.HitsDynamicOptions(options, data));
		}

		[Theory]
		[InlineData(true, false, true)]   // "Hero posted straddle" and he did
		[InlineData(false, true, false)]  // "Hero didn't" and he did
		[InlineData(false, false, true)]
		public void HeroStraddleOptionsFollowWhoStraddled(bool heroPosted, bool heroNotPosted, bool shown)
		{
			var hand = new Hand { ActivePlayersCount = 6, BBAmount = 1, Straddle = 2 };
			var hero = new PlayerInHand(hand) { IsHero = true, Position = Positions.Straddle, PostedStraddle = true };
			var villain = new PlayerInHand(hand) { Position = Positions.BTN };
			// The straddle is the hero's, so only the two hero-straddle options decide.
			hand.PlayerOnStraddle = hero;
			var options = new DisplayOptions { HeroPostedStraddle = heroPosted, HeroNotPostedStraddle = heroNotPosted };
			Assert.Equal(shown, DisplayOptionsHelper.HitsInitialOptions(hand, villain, hero, options, 10, false, null, 0));
		}
	}
}
