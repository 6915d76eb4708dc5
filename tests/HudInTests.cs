using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using ZenreVex.Database;
using ZenreVex.Hud;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
	public class HudInTests
	{
		/// <summary>
		/// Separators of the messages built below: F between fields, P between players, S inside a
		/// player.
		/// </summary>
		private const char F = '\x1F', P = '\x1E', S = '\x1D';

		private static string PartyHh([System.Runtime.CompilerServices.CallerFilePath] string path = "") =>
			File.ReadAllText(Path.Combine(Path.GetDirectoryName(path), "Data", "Parse", "PartyDynamic.txt"));

		// As MainWindow.OnMsgReceived feeds them: parse, hold or release, then the sequence for the HUD.
		private static DynamicMessagesSequence Receive(string msg, SideSoftware side, out bool accepted)
		{
			var data = DynamicMessageParser.Parse(msg, side);
			accepted = EarlyActionsManager.OnMessageReceived(data, out var early);
			return accepted ? new DynamicMessagesSequence(data, early, side) : null;
		}

		[Theory]
		[InlineData(SideSoftware.WPN, 9001L, "77", 77, "0.5", "1")]
		[InlineData(SideSoftware.PartyCaption, 9002L, "4D", 0x4D, "50", "100")]
		public void EarlyActionsWaitForTheirStartHand(SideSoftware side, long gn, string hwnd, int hwndValue, string sb, string bb)
		{
			// The caption side sends amounts in hundredths and its handle in hex. 10000 and blinds
			// 50/100 come out as 100 and 0.5/1, and 4D as 0x4D, while WPN's 77 is read as decimal.
			var caption = side.IsCaption();
			// Actions that arrive before their StartHand are held back, not accepted.
			Receive($"Action{F}{gn}{F}Bob{F}2{F}{bb}", side, out var accepted);
			Assert.False(accepted);
			Receive($"Action{F}{gn}{F}Ann{F}1{F}", side, out accepted);
			Assert.False(accepted);

			var players = $"0{S}Ann{S}{(caption ? "10000" : "100")}{S}0{S}1{P}1{S}Bob{S}{(caption ? "9950" : "99.5")}{S}1{S}1{P}2{S}EmptySeat";
			var seq = Receive($"StartHand{F}{gn}{F}{hwnd}{F}{sb}{F}{bb}{F}0{F}6{F}{(caption ? "Ann" + F : "")}{players}", side, out accepted);

			Assert.True(accepted);
			Assert.Equal((gn, new IntPtr(hwndValue), side.ToRoom()), (seq.GameNumber, seq.TableHwnd, seq.Room));
			// The held actions follow the StartHand in the order they arrived.
			Assert.Equal("StartHand Bob:Call:1 Ann:Fold:0", string.Join(" ", seq.Messages.Select(m => m is ActionMessageData a ? $"{a.Nickname}:{a.ActionType}:{a.BetAmount}" : m.Type.ToString())));
			var sh = seq.StartHandMessage;
			// Seats are sent from 0 and stored from 1. The EmptySeat entry is dropped.
			Assert.Equal("1 Ann 100 BB|2 Bob 99.5 SB", string.Join("|", sh.Players.Select(p => FormattableString.Invariant($"{p.SeatNmb} {p.Nickname} {p.InitialStacksize} {p.Position}"))));

			// Once the hand is loaded, its actions pass at once and take the table from the StartHand.
			var later = Receive($"Action{F}{gn}{F}Bob{F}8{F}", side, out accepted);
			Assert.True(accepted);
			Assert.Equal((1, ActionTypes.Check, seq.TableHwnd), (later.Messages.Count, ((ActionMessageData)later.FirstMessage).ActionType, later.TableHwnd));
		}

		[Fact]
		public void PartyCaptionMessageBecomesADynamicHand()
		{
			var helper = new DynamicHandHelperPartyCaption(HeronameProviderFactory.GetHeronameProvider(Rooms.PartyPoker), new RegHelper_EveryoneFish());
			// Seat 4 is empty; 0x18 marks seats 4 and 5, but Ed (seat 5) already acted, so he stays;
			// 0x20 drops Fay (seat 6), whose blind is no action.
			var msg = "HANDLE=1A2B\r\nSITOUT=18\r\n#Game No : 16780418015\r\n" + PartyHh();

			var hand = helper.OnReceived(msg);
			Assert.Equal((new IntPtr(0x1A2B), true, SideSoftware.PartyCaption, "Hero", true, false, 5),
				(hand.TableHwnd, hand.IsDynamic, hand.SideSoftware, hand.Heroname, hand.IsStartupDynamicHand, hand.IsInInitialState, hand.Players.Count));
			// Only the first hand the helper gets is the startup hand.
			Assert.False(helper.OnReceived(msg).IsStartupDynamicHand);
			Assert.Equal("Anna Hero Carl Ed", string.Join(" ", helper.OnReceived(msg.Replace("SITOUT=18", "SITOUT=20")).Players.Select(x => x.Nickname)));

			// Without the hero's cards, or without a valid handle, there is no hand.
			Assert.Null(helper.OnReceived(msg.Replace("Dealt to ", "Dealt ")));
			Assert.Null(helper.OnReceived(msg.Replace("HANDLE=1A2B", "HANDLE=zz")));
		}

		[Fact]
		public void DisplayDataOfPlayersInTheHand()
		{
			var hand = new DynamicHandHelperPartyCaption(null, new RegHelper_EveryoneFish()).OnReceived("HANDLE=1\r\n" + PartyHh());
			// The list passed in becomes the hit filters, and null gives an empty set.
			var hero = PlayerDynamicDisplayDataHelper.GetData(hand, hand.FindPlayer("Hero"), new List<int> { 3 });
			var ed = PlayerDynamicDisplayDataHelper.GetData(hand, hand.FindPlayer("Ed"), null);

			Assert.Equal((true, false, false, Streets.Preflop, "3", new NicknameRoom("Hero", Rooms.PartyPoker)),
				(hero.OpenRaisedPreflop, hero.IsFolded, hero.IsHeroFolded, hero.CurrentStreet, string.Join(",", hero.HitedDisplayFiltersIds), hero.Player));
			Assert.Equal((true, false, 0, 4), (ed.IsFolded, ed.OpenRaisedPreflop, ed.HitedDisplayFiltersIds.Count, ed.PlayersLeftCount));
			// In big blinds of 1: the hero's own 98.52, and Ed's covered by the biggest other stack, Anna's 100.
			Assert.Equal((98.52, 100.0), (Math.Round(hero.EffStackOnFirstActionInBB.Value, 2), ed.EffStackOnFirstActionInBB.Value));
		}

		[Theory]
		[InlineData("Table 1", Rooms.PartyPoker, "Table 1 - NL Hold'em $0.50/$1", true)]
		[InlineData("Table 1", Rooms.PartyPoker, "Table 12 - NL Hold'em", false)]
		[InlineData("Table 1", Rooms.PokerStars, "Table 12 - NL Hold'em", true)]
		[InlineData("Jackson", Rooms.PartyPoker, "Jackson 5 Max", false)]
		[InlineData("Jackson", Rooms.PartyPoker, "Jackson 100 NL", true)]
		[InlineData("OSS", Rooms.WinningPokerNetwork, "OSS - 103 - NL Hold'em", false)]
		[InlineData("OSS", Rooms.WinningPokerNetwork, "OSS - NL Hold'em", true)]
		[InlineData("Oslo", Rooms.Pacific, "Bergen", false)]
		public void TableTitleMatch(string table, Rooms room, string title, bool match)
		{
			// The rows differ by room: the title "Table 12" matches "Table 1" on PokerStars but
			// not on PartyPoker.
			Assert.Equal(match, new FindTableHelper().IsTableMatch(table, room, title));
		}
	}
}
