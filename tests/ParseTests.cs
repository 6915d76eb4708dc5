using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Xunit;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Fluent;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
	public class ParseTests
	{
		/// <summary>
		/// CallerFilePath is filled in at compile time, so the data is read next to this source
		/// file, not the build output.
		/// </summary>
		private static string Hh(string name, [CallerFilePath] string path = "")
		{
			return File.ReadAllText(Path.Combine(Path.GetDirectoryName(path), "Data", "Parse", name + ".txt"));
		}

		private static HandParseResult Parse(string name)
		{
			return new ParseHelper().Parse(Hh(name), null, null);
		}

		private static string Actions(HandParseResult r, Streets street)
		{
			return string.Join("; ", r.StreetsParseData.Single(x => x.Street == street).Actions
				.Select(x => FormattableString.Invariant($"{x.Nickname} {x.Type} {x.Amount}{(x.IsAllin ? " allin" : "")}")));
		}

		[Fact]
		public void PokerStarsCash()
		{
			var r = Parse("StarsCash");

			Assert.Equal((Rooms.PokerStars, 230000000001L, "Aludra III", 6, Currencies.Dollar, 0.25, 0.5, 2),
				(r.Room, r.GameNumber, r.TableName, r.TableSize.Value, r.Currency, r.SBAmount, r.BBAmount, r.ButtonSeatNmb));
			// Seat 5 is empty, so no player is listed for it.
			Assert.Equal("1 Villain One 50|2 Hero 60.5|3 BlindGuy 25|4 BigB 50|6 Sleeper 40",
				string.Join("|", r.PlayersParseData.Select(x => FormattableString.Invariant($"{x.SeatNmb} {x.Nickname} {x.Stacksize}"))));
			Assert.True(r.FindPlayer("Sleeper").IsSittingOut);
			Assert.True(r.FindPlayer("BlindGuy").PostedSmallBlindFirst && r.FindPlayer("BigB").PostedBigBlindFirst);
			Assert.Equal(("Hero", "AhKd"), (r.Heroname, r.FindPlayer("Hero").Cards));
			// Amounts are what each action adds: Villain One's 1.5 + 3 matches Hero's 4.5.
			Assert.Equal("Villain One Raise 1.5; Hero Raise 4.5; BlindGuy Fold 0; BigB Fold 0; Villain One Call 3",
				Actions(r, Streets.Preflop));
			Assert.Equal("Villain One Bet 39.5 allin; Hero Call 39.5", Actions(r, Streets.Turn));
			Assert.Equal("7c8d2sJh3c", r.Board);
			// 97.25 won = 100.75 pot - 3.5 rake.
			Assert.Equal((100.75, 3.5, 97.25, "Tc9c", true, false),
				(r.TotalPot, r.Rake, r.FindPlayer("Villain One").AmountWon, r.FindPlayer("Villain One").Cards, r.HasShowDown, r.IsPartial));
		}

		[Fact]
		public void PokerStarsTournamentWithAntes()
		{
			var r = Parse("StarsTourney");

			Assert.Equal((true, 3300000001L, 1.98, 0.22, Currencies.Dollar, Currencies.Chips),
				(r.IsTourney, r.TournamentId, r.TournamentBuyIn.Value, r.TournamentRake.Value, r.TournamentCurrency.Value, r.Currency));
			Assert.Equal((50.0, 100.0, 10.0, 9), (r.SBAmount, r.BBAmount, r.Ante, r.TableSize.Value));
			Assert.All(r.PlayersParseData, x => Assert.Equal(10, x.PostedAnte));
			Assert.Equal(2250, r.FindPlayer("Beta").Stacksize);
			// Hero had the big blind in: "raises 1190 to 1490" puts in 1390.
			Assert.Equal("Alpha Raise 300; Beta Fold 0; Hero Raise 1390; Alpha Call 1190 allin", Actions(r, Streets.Preflop));
			// RaiseTo keeps the total 1490, while the action amount is the 1390 added. Alpha's 300
			// + 1190 also reaches 1490.
			Assert.Equal(1490, r.StreetsParseData[0].Actions[2].RaiseTo);
			Assert.Equal(("QsQd", 3060.0, 3060.0, "AhJc"), (r.FindPlayer("Hero").Cards, r.FindPlayer("Hero").AmountWon, r.TotalPot, r.FindPlayer("Alpha").Cards));
			Assert.Equal((3, 1.2), (r.FindPlayer("Alpha").FinishedPlace.Value, r.FindPlayer("Alpha").Prize));
		}

		[Fact]
		public void PokerStarsOmaha()
		{
			var r = Parse("StarsOmaha");

			Assert.Equal((true, true, false), (r.IsOmaha, r.IsPotLimit, r.IsLimit));
			Assert.Equal("AsKsQhJh", r.FindPlayer("Hero").Cards);
			Assert.Equal("Bb Check 0; Hero Bet 1.8; Bb Fold 0", Actions(r, Streets.Flop));
			// 1.72 won = 1.8 pot - 0.08 rake.
			Assert.Equal((1.8, 0.08, 1.72, 1.8), (r.TotalPot, r.Rake, r.FindPlayer("Hero").AmountWon, r.FindPlayer("Hero").ReturnedBet));
		}

		/// <summary>The text of Live/WPN*HhConverter: room from the table prefix, culture-formatted ante, straddle.</summary>
		[Fact]
		public void WpnConverterText()
		{
			var r = Parse("Wpn");

			Assert.Equal((Rooms.PokerMaster, 777000111L, "PM_Live 42", 6, 1.0, 2.0, 0.5, 4.0),
				(r.Room, r.GameNumber, r.TableName, r.TableSize.Value, r.SBAmount, r.BBAmount, r.Ante, r.Straddle));
			Assert.Equal(("Hero", "JcJd", true), (r.Heroname, r.FindPlayer("Hero").Cards, r.FindPlayer("Hero").PostedStraddle));
			// Hero had posted the straddle of 4, so calling the raise to 12 adds 8.
			Assert.Equal("Dealer Dan Raise 12; Small Fold 0; Big Fold 0; Hero Call 8", Actions(r, Streets.Preflop));
			Assert.Equal("Hero Check 0; Dealer Dan Bet 10; Hero Raise 40; Dealer Dan Fold 0", Actions(r, Streets.Flop));
			// Dealer Dan bet only 10, so 30 of Hero's raise to 40 comes back. Hero takes the 49
			// pot with no showdown.
			Assert.Equal((49.0, 49.0, 30.0, 0.0, false), (r.TotalPot, r.FindPlayer("Hero").AmountWon,
				r.FindPlayer("Hero").ReturnedBet, r.FindPlayer("Dealer Dan").AmountWon, r.HasShowDown));
		}

		[Fact]
		public void PartyPokerDynamic()
		{
			var r = ParseHelper.ParsePartyPokerDynamicOrCatch(Hh("PartyDynamic"));

			Assert.Equal((Rooms.PartyPoker, 16780418015L, "Jackson", 6, 0.5, 1.0, 5, true),
				(r.Room, r.GameNumber, r.TableName, r.TableSize.Value, r.SBAmount, r.BBAmount, r.ButtonSeatNmb, r.IsPartial));
			Assert.Equal(1120.4, r.FindPlayer("Ed").Stacksize);
			Assert.True(r.FindPlayer("Fay").PostedSmallBlindFirst && r.FindPlayer("Anna").PostedBigBlindFirst);
			Assert.True(r.FindPlayer("Carl").PostedSmallBlindOutOfQueue && r.FindPlayer("Carl").PostedBigBlindOutOfQueue);
			Assert.Equal(("Hero", "Ah8c"), (r.Heroname, r.FindPlayer("Hero").Cards));
			// Carl's live big blind counts: all-in 54 more over a raise to 3 is a raise to 55.
			Assert.Equal("Hero Raise 3; Carl Raise 54 allin; Ed Fold 0", Actions(r, Streets.Preflop));

			var hand = Hand.FromPartyPokerDynamicHhOrCatch(Hh("PartyDynamic"), new RegHelper_EveryoneFish(), IntPtr.Zero);
			Assert.Equal((5, "Ah8c", true, true), (hand.Players.Count, hand.HeroPlayer.PocketCards.AbbreviationAhJs, hand.IsDynamic, hand.IsPartial));
			// The last action that is not a fold is Carl's all-in.
			Assert.Equal(("Fay", "Anna", "Carl"), (hand.GetSmallBlindPlayer().Nickname, hand.GetBigBlindPlayer().Nickname, hand.LastAction.PreviousNonFoldAction.Nickname));

			// A seat line without a stack makes this parser return null instead of throwing.
			Assert.Null(ParseHelper.ParsePartyPokerDynamicOrCatch(Hh("PartyDynamic").Replace("Seat 1: Anna ( $100 USD )", "Seat 1: Anna ()")));
		}

		/// <summary>
		/// Winamax, 888poker and Razz texts are not accepted. The exception carries the text, and
		/// Hand.FromHandHistory returns null for the same input.
		/// </summary>
		[Theory]
		[InlineData("Winamax Poker - CashGame - HandId: #1-2-3 - Holdem no limit (0.01€/0.02€) - 2021/12/26 15:29:42 UTC\nTable: 'Nice 05' 6-max (real money) Seat #1 is the button\nSeat 1: A (2€)")]
		[InlineData("#Game No : 123\n***** 888poker Hand History for Game 123 *****\n$0.01/$0.02 Blinds No Limit Holdem - *** 26 12 2021 15:29:42\nTable Oslo 6 Max (Real Money)")]
		[InlineData("PokerStars Hand #1:  Razz ($0.10/$0.25 USD) - 2021/12/26 15:29:42 CET\nTable 'X' 8-max\nSeat 1: A ($2 in chips)")]
		public void OtherFormatThrows(string hh)
		{
			var ex = Assert.Throws<HandParsingException>(() => new ParseHelper().Parse(hh, null, null));
			Assert.Equal(hh, ex.Hh);
			Assert.Null(Hand.FromHandHistory(hh));
		}

		[Theory]
		[InlineData(0.05, 0.02)]
		[InlineData(2.0, 1.0)]
		public void LimitBlinds(double smallBet, double sb)
		{
			// The small bet becomes the big blind. Half of 0.05 is 0.025, which comes out as a
			// small blind of 0.02.
			var blinds = LimitHoldemBlindsHelper.GetBlinds(smallBet * 2, smallBet);
			Assert.Equal((sb, smallBet), (blinds.SbAmount, blinds.BbAmount));
		}

		[Fact]
		public void StringTriggers()
		{
			var hits = "";
			var set = new StringTriggersSet();
			set.AddTrigger("Seat", 0, null, () => hits += "S");
			set.AddTrigger("#", 0, 3, () => hits += "#");
			var text = "xSeaSeat #1";
			for (int i = 0; i < text.Length; i++)
				set.Check(text[i], i);

			// The "S" that breaks off "Sea" is dropped, not taken as a new start; "#" expired after 3 chars.
			Assert.Equal("", hits);
			// After Reset, feeding "Seat" alone must fire the trigger exactly once.
			set.AddTrigger("Seat", 0, null, () => hits += "S");
			set.Reset();
			foreach (var c in "Seat")
				set.Check(c, 0);
			Assert.Equal("S", hits);
		}
	}
}
