using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Xunit;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
	public class HudTests
	{
		private const char F = '\x1F', P = '\x1E', S = '\x1D';

		// The poker client's table window (a host): its title, as Win32 would read it.
		private class TableWindow : TableTitleDataHelper
		{
			private readonly string title;
			public TableWindow(string title) : base(Rooms.PartyPoker) { this.title = title; }
			public override string GetTitle(IntPtr tableHwnd) => title;
		}

		private static HandFromMessageManager Manager(string title) => new HandFromMessageManager(Rooms.PartyPoker, SideSoftware.PartyCaption,
			HeronameProviderFactory.GetHeronameProvider(Rooms.PartyPoker), new TableWindow(title), VerifyTableTitleFactory.GetVerifyTableTitle(Rooms.PartyPoker));

		// As MainWindow.OnMsgReceived and TableHudManager.HandleDynamicMsg take them: parse, hold or release, build, process.
		private static Hand Receive(HandFromMessageManager manager, string msg)
		{
			var data = DynamicMessageParser.Parse(msg, SideSoftware.PartyCaption);
			if (!EarlyActionsManager.OnMessageReceived(data, out var early))
				return null;
			return manager.GetHand(new DynamicMessagesSequence(data, early, SideSoftware.PartyCaption)).Process(new RegHelper_EveryoneFish());
		}

		private static string StartHand(long gn) =>
			$"StartHand{F}{gn}{F}1A2B{F}1{F}2{F}0{F}6{F}Hero{F}" +
			$"0{S}Alice{S}200{S}3{S}1{P}1{S}Bob{S}200{S}2{S}1{P}2{S}Carol{S}150{S}1{S}1{P}3{S}Hero{S}200{S}0{S}1{P}4{S}Dan{S}300";

		private static string Actions(Hand hand) => string.Join(", ", hand.GetAllActions().Select(a => FormattableString.Invariant($"{a.Street} {a.Nickname} {a.Type} {a.Amount}")));

		[Fact]
		public void MessagesOfAHandBuildTheDynamicHandHoldingEarlyActionsUntilStartHand()
		{
			var manager = Manager("Table Abc - NL Hold'em $0.01/$0.02");
			Assert.Null(Receive(manager, $"Action{F}770001{F}Alice{F}4{F}6"));

			var hand = Receive(manager, StartHand(770001));
			Assert.Equal("Preflop Alice Raise 0.06", Actions(hand));
			Assert.Equal((Rooms.PartyPoker, "Table Abc", new IntPtr(0x1A2B), true), (hand.Room, hand.TableName, hand.TableHwnd, hand.IsDynamic));
			// Dan only sits at the table; the positions come from Bob's button.
			Assert.Equal("Alice CO 2, Bob BTN 2, Carol SB 1.5, Hero BB 2", string.Join(", ", hand.Players.Select(p => FormattableString.Invariant($"{p.Nickname} {p.Position} {p.InitialStacksize}"))));
			Assert.Equal("Hero", hand.HeroPlayerByConfig.Nickname);
			Assert.Same(hand.FindPlayer("Bob"), hand.LastAction.NextPlayerToAct);

			Receive(manager, $"Action{F}770001{F}Bob{F}1{F}");
			Receive(manager, $"Action{F}770001{F}Carol{F}1{F}");
			Receive(manager, $"Action{F}770001{F}Hero{F}2{F}4");
			hand = Receive(manager, $"Deal{F}770001{F}1{F}Ah7c2d");
			Assert.Equal((Streets.Flop, "Ah7c2d", false), (hand.LastStreet, hand.Board, hand.IsInInitialState));
			hand = Receive(manager, $"Action{F}770001{F}Hero{F}8{F}");

			Assert.Equal("Preflop Alice Raise 0.06, Preflop Bob Fold 0, Preflop Carol Fold 0, Preflop Hero Call 0.04, Flop Hero Check 0", Actions(hand));
			Assert.Equal((2, 0.13), (hand.PlayersLeftCount, Math.Round(hand.GetStreetData(Streets.Flop).InitialPot, 2)));
			Assert.Same(hand.FindPlayer("Alice"), hand.LastAction.NextPlayerToAct);
		}

		[Fact]
		public void ANewStartHandReplacesTheHandAndAWindowThatIsNoTableIsRefused()
		{
			var manager = Manager("Table Abc - NL Hold'em $0.01/$0.02");
			Receive(manager, StartHand(770002));
			Receive(manager, $"Action{F}770002{F}Alice{F}4{F}6");
			var hand = Receive(manager, StartHand(770003));
			Assert.Equal((770003L, ""), (hand.GameNumber, Actions(hand)));
			// An action of the previous game, after the next one started, is not applied to it.
			Assert.Throws<InvalidOperationException>(() => Receive(manager, $"Action{F}770002{F}Bob{F}1{F}"));

			Assert.Throws<InvalidDataException>(() => Receive(Manager("PartyPoker Lobby"), StartHand(770004)));
		}

		[Fact]
		public void HudPositionsAreSavedPerRoomTableSizeSeatAndItem()
		{
			var size = new Size(800, 550);
			var items = new[] { new StatPageItem { Bounds = new Rect(0, 0, 60, 20) }, new StatPageItem { Bounds = new Rect(0, 24, 60, 20) } };
			HudDeltaParams Params(Rooms room, int tableSize, int seat, int item, bool replayer = false) =>
				new HudDeltaParams(room, tableSize, null, seat, items[item].IdInPage, replayer);
			Point Place(int item) => HudDeltaHelper.GetPosition(Params(Rooms.Winamax, 9, 3, item), size, 0, 0, items[item].Bounds.TopLeft);
			// A seat's items are where the profile puts them, each with its own identity.
			Assert.Equal(24, Math.Round(Place(1).Y - Place(0).Y, 6));
			var moved = Params(Rooms.Winamax, 9, 3, 0);
			var others = new[] { Params(Rooms.Betfair, 9, 3, 0), Params(Rooms.Winamax, 6, 3, 0), Params(Rooms.Winamax, 9, 4, 0), Params(Rooms.Winamax, 9, 3, 1) };
			var before = others.Select(x => HudDeltaHelper.GetPosition(x, size, 0, 0)).ToList();
			var start = HudDeltaHelper.GetPosition(moved, size, 10, 5);

			HudDeltaHelper.AddDelta(moved, new Point(0.1, -0.02));

			var position = HudDeltaHelper.GetPosition(moved, size, 10, 5);
			Assert.Equal((80.0, -11.0), (Math.Round(position.X - start.X, 6), Math.Round(position.Y - start.Y, 6)));
			Assert.Equal(before, others.Select(x => HudDeltaHelper.GetPosition(x, size, 0, 0)));
			// Saved: read back from the settings file.
			var saved = new ConfigHudDeltas().Load().Deltas.Single(x => x.Room == Rooms.Winamax && x.TableSize == 9 && x.SeatNmb == 3 && x.IdInPage == items[0].IdInPage && !x.IsReplayer);
			Assert.Equal(HudDeltaHelper.GetDelta(moved), new Point(saved.X, saved.Y));
			// The replayer's HUD keeps its own places unless it is synchronised with the real game.
			var sync = ConfigReplayer.I.SynscronizeHUDWithRealGame;
			ConfigReplayer.I.SynscronizeHUDWithRealGame = false;
			Assert.NotEqual(HudDeltaHelper.GetDelta(moved), HudDeltaHelper.GetDelta(Params(Rooms.Winamax, 9, 3, 0, true)));
			ConfigReplayer.I.SynscronizeHUDWithRealGame = true;
			Assert.Equal(HudDeltaHelper.GetDelta(moved), HudDeltaHelper.GetDelta(Params(Rooms.Winamax, 9, 3, 0, true)));
			ConfigReplayer.I.SynscronizeHUDWithRealGame = sync;
		}

		[Fact]
		public void TableStatisticsComeFromTheTablesHandsAndGoWithItsPlayers()
		{
			var cache = new TablesPsdCache();
			var table = new IntPtr(0x7A7A);
			var id = new TablePsdCacheId { TableHwnd = table };
			var hand = new Hand { Room = Rooms.Winamax, BBAmount = 1, TableHwnd = table, GameTypeOption = new ZenreVex.Model.GameTypeOption { Id = 5 } };
			void Changed(string nickname, int aliasId = 0) => cache.OnPsdChanged(new ZenreVex.DataView.PsdChangedEventArgs
			{
				Hand = hand, Psd = new ZenreVex.DataModel.PlayerStatisticsData { AliasId = aliasId },
				PlayerCheckData = new ZenreVex.Import.PlayerCheckData { Player = new NicknameRoom(nickname, Rooms.Winamax) }
			});

			Changed("Ann");
			Changed("Ann", aliasId: 3); // the same checks again, for Ann's alias: not counted twice
			Changed("Bob");
			Assert.Equal(1, cache.FindPsd(id, "Ann").GetHandsCount(5));
			Assert.Null(cache.FindPsd(new TablePsdCacheId { TableHwnd = table, IsZoom = true }, "Ann"));

			// A regular table keeps a player who is away for a while; an anonymous one forgets him at once.
			for (int i = 1; i < TablesPsdCache.LeftHandsToForget; i++)
				cache.CheckLeavedPlayers(table, new List<string> { "Bob" });
			Assert.NotNull(cache.FindPsd(id, "Ann"));
			cache.CheckLeavedPlayers(table, new List<string> { "Bob" });
			Assert.Null(cache.FindPsd(id, "Ann"));
			cache.RemoveLeavedPlayers(table, new List<string> { "Cid" });
			Assert.Null(cache.FindPsd(id, "Bob"));
		}

		// A stat cell's text: no opportunities, one decimal up to the setting, whole numbers above, 100 shown as 99 when set.
		[Theory]
		[InlineData(0, 0, false, "--")]
		[InlineData(1, 40, false, "2.5")]
		[InlineData(1, 8, false, "12")]
		[InlineData(5, 5, false, "100")]
		[InlineData(5, 5, true, "99")]
		public void StatValueText(int cases, int opps, bool display99, string expected)
		{
			var config = ConfigDataViewGeneral.I;
			bool previous = config.Display99InsteadOf100;
			config.Display99InsteadOf100 = display99;
			try
			{
				Assert.Equal(expected, ZenreVex.DataView.StatValueHelper.GetStatValue(cases, opps).ValueString);
			}
			finally
			{
				config.Display99InsteadOf100 = previous;
			}
		}

		// HUD seats are turned by the preferred seat's offset, wrapping round the table.
		[Theory]
		[InlineData(2, 6, 3, 5)]
		[InlineData(5, 6, 3, 2)]
		[InlineData(1, 9, -8, 9)]
		public void SeatOffsetWrapsRoundTheTable(int seat, int tableSize, int offset, int expected) =>
			Assert.Equal(expected, ZenreVex.Hud.Helpers.SeatNmbHelper.Offset(seat, tableSize, offset));

		// The offset puts the hero on the preferred seat; with none set (-1) the HUD is not turned.
		[Fact]
		public void HudTurnsOnlyToASetPreferredSeat()
		{
			var rooms = new ConfigRooms { RoomOptions = { new RoomOption { Room = Rooms.Winamax, PreferedSeats = { new PreferedSeatOption { TableSize = 6, PreferedSeat = 2 } } } } };
			var hero = new PlayerInHand(null) { SeatNmb = 5 };
			Assert.Equal((3, 0, 0), (rooms.GetSeatsOffset(hero, 6, Rooms.Winamax), rooms.GetSeatsOffset(hero, 9, Rooms.Winamax), rooms.GetSeatsOffset(null, 6, Rooms.Winamax)));
		}

		// The HUD menu's switches run on the UI thread and wait on DispatcherHelper.Invoke: there it runs at once;
		// a note box's focus (Input priority) still waits for the work queued before it.
		[Fact]
		public void InvokeOnTheDispatchersThreadRunsAtOnce()
		{
			var mainDispatcher = typeof(Common.DispatcherHelper).GetField("mainDispatcher", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
			bool ran = false, completed = false, focused = false;
			var uiThread = new System.Threading.Thread(() =>
			{
				mainDispatcher.SetValue(null, System.Windows.Threading.Dispatcher.CurrentDispatcher);
				completed = Common.DispatcherHelper.Invoke(() => ran = true).Wait(2000);
				Common.DispatcherHelper.Invoke(() => focused = true, System.Windows.Threading.DispatcherPriority.Input);
			});
			uiThread.Start();
			uiThread.Join();
			mainDispatcher.SetValue(null, null);
			Assert.True(ran && completed && !focused);
		}
	}
}
