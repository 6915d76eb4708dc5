using System.Collections.Generic;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
	[Collection("WorkingDirectory")] // PacksProvider and Workflow's Repository<ExpressionStat> are shared
	public class TreeTests
	{
		private static Hand Table(params (string nick, double stack, double invested, bool folded, bool hero)[] players)
		{
			// BBAmount 2 turns chips into big blinds. For example, player "a" has stack 100 with
			// 20 invested, which leaves 80 chips, or 40 bb.
			var hand = new Hand { BBAmount = 2, Room = Rooms.PokerStars };
			foreach (var p in players)
				hand.Players.Add(new PlayerInHand(hand) { Nickname = p.nick, InitialStacksize = p.stack, InvestmentInHand = p.invested, IsFolded = p.folded, IsHero = p.hero });
			return hand;
		}

		[Fact]
		public void DynamicStacksFollowTheMoneyPutInAndIgnoreFoldedPlayers()
		{
			var hand = Table(("a", 100, 20, false, false), ("hero", 60, 10, false, true), ("deep", 400, 0, true, false));
			var a = hand.Players[0];
			Assert.Equal(40, a.StacksizeInBBDynamic);
			// The folded deep stack doesn't count: the effective stack is the hero's 25 bb.
			Assert.Equal(25, a.EffStacksizeInBBDynamic);
			// Against the hero, the effective stack is min(40, (60 - 10) / 2 = 25), which is 25
			// bb.
			Assert.Equal(25, a.EffStacksizeVsHeroInBBDynamic);
			// With the hero folded too, "a" has no live opponent, so both effective stacks become
			// null.
			hand.Players[1].IsFolded = true;
			Assert.Null(a.EffStacksizeInBBDynamic);
			Assert.Null(a.EffStacksizeVsHeroInBBDynamic);
		}

		[Fact]
		public void ViewDataNamesThePlayerOnTheTableElseTheKeysPlayer()
		{
			var hand = Table(("villain", 100, 0, false, false));
			hand.DicNickname_IsReg = new Dictionary<string, bool> { { "villain", true } };
			var data = new StatisticsViewData { PlayerAliasKey = PlayerAliasKey.FromSinglePlayer("other", Rooms.PokerStars) };
			// Before a hand is set, the name comes from the alias key.
			Assert.Equal("other", data.Nickname);
			data.CurrentHand = hand;
			data.PlayerInHand = hand.Players[0];
			Assert.Equal(new NicknameRoom("villain", Rooms.PokerStars), data.Player);
			// Once a hand and player are set, the player on the table wins over the key, and IsReg
			// comes from the hand's DicNickname_IsReg.
			Assert.True(data.IsReg);

			// WithStatData sets it on the clone only; the original keeps null.
			var clone = data.Clone().WithStatData(new StatData());
			Assert.Null(data.StatData);
			Assert.NotNull(clone.StatData);
		}

		[Fact]
		public void LockedPackContentNeedsThePurchasedPack()
		{
			var context = new StatisticsViewContext { IsHud = true };
			var old = PacksProvider.PurchasedPacksIds;
			try
			{
				// IsPackPurchased reads the static PacksProvider.PurchasedPacksIds, hence the
				// restore in finally. A null id is never purchased.
				PacksProvider.PurchasedPacksIds = new HashSet<string> { "pack1" };
				Assert.True(context.IsPackPurchased("pack1"));
				Assert.False(context.IsPackPurchased("pack2"));
				Assert.False(context.IsPackPurchased(null));
			}
			finally
			{
				PacksProvider.PurchasedPacksIds = old;
			}
			// Clone applies the action to the copy only.
			var popupContext = context.Clone(c => c.IsHud = false);
			Assert.True(context.IsHud);
			Assert.False(popupContext.IsHud);
		}

		[Fact]
		public void OnePsdChangeReachesTheCellsOfEachChangedFilterAndOfTheExpressionsOverIt()
		{
			var previous = Workflow.Get<Repository<ExpressionStat>>();
			var expressionStats = new Repository<ExpressionStat>();
			// Expression 7 reads filters 5 and 6; expression 8 reads filter 9.
			expressionStats.ListObjects.Add(new ExpressionStat { Id = 7, Expression = new StatisticalExpression { Value = "[5] / [6]" } });
			expressionStats.ListObjects.Add(new ExpressionStat { Id = 8, Expression = new StatisticalExpression { Value = "[9]" } });
			Workflow.RegisterInstance(expressionStats);
			try
			{
				var filters = new FiltersDataChangedEventAggregator();
				var expressions = new ExpressionStatChangedEventAggregator();
				var villain = PlayerAliasKey.FromSinglePlayer("villain", Rooms.PokerStars);
				var heard = new List<string>();
				// The aggregators hold handlers weakly: the test keeps them.
				var handlers = new System.Action<PsdChangedEventArgs>[] { _ => heard.Add("filter 5"), _ => heard.Add("filter 9"), _ => heard.Add("expression 7"), _ => heard.Add("expression 8") };
				filters.Subscribe(5, villain, null, handlers[0]);
				filters.Subscribe(9, villain, null, handlers[1]);
				expressions.Subscribe(7, villain, null, handlers[2]);
				expressions.Subscribe(8, villain, null, handlers[3]);

				// Villain's change to filter 5 reaches filter 5 and expression 7. The other
				// player's change to filter 9 reaches nobody, since every subscription here is for
				// villain.
				Workflow.EventAggregator.GetEvent<PsdChanged>().Publish(new PsdChangedEventArgs { PlayerAliasKey = villain, ChangedFiltersIds = new List<int> { 5 } });
				Workflow.EventAggregator.GetEvent<PsdChanged>().Publish(new PsdChangedEventArgs
				{
					PlayerAliasKey = PlayerAliasKey.FromSinglePlayer("other", Rooms.PokerStars),
					ChangedFiltersIds = new List<int> { 9 }
				});

				Assert.Equal(new[] { "filter 5", "expression 7" }, heard);
				// Keeps the handlers and aggregators referenced until after both publishes and the
				// assert.
				System.GC.KeepAlive(handlers);
				System.GC.KeepAlive(filters);
				System.GC.KeepAlive(expressions);
			}
			finally
			{
				Workflow.RegisterInstance(previous);
			}
		}
	}
}
