using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using Xunit;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer;

namespace CalsaLia.Tests
{
	public class ReplayerTests
	{
		/// <summary>
		/// CallerFilePath locates the data file next to this source file, whatever the working
		/// directory.
		/// </summary>
		private static Hand StarsCash([CallerFilePath] string path = "")
		{
			// Line endings are normalised to \n so the parse does not depend on how the file was
			// checked out.
			var hh = File.ReadAllText(Path.Combine(Path.GetDirectoryName(path), "Data", "Parse", "StarsCash.txt")).Replace("\r\n", "\n");
			return Hand.FromHandHistoryOrThrow(hh, null, new RegHelper_EveryoneFish());
		}

		/// <summary>
		/// Each state becomes one line: street, pot/initial pot, board, then each seat as stack+bet
		/// with f when folded and its cards. "deal" and "final" flag those states.
		/// </summary>
		private static string Show(ReplayerHandState s)
		{
			return $"{s.Street} {s.Pot:0.##}/{s.InitialPot:0.##} [{s.BoardCards.AggregateToStr(x => x.Abbreviation, "")}] "
				+ s.Seats.AggregateToStr(x => $"{x.Stack:0.##}+{x.BetAmount:0.##}{(x.IsFolded ? "f" : "")}{(x.Cards != null ? x.Cards.AggregateToStr(c => c.Abbreviation, "") : "")}", " ")
				+ (s.IsBoardDealingState ? " deal" : "") + (s.IsFinalState ? " final" : "");
		}

		[Fact]
		public void ReplaysStarsCashHandStateByState()
		{
			// Blinds of 0.25 + 0.5 start the pot at 0.75. The hero raises 4.5 out of 60.5, which
			// leaves 56 and brings the pot to 6.75. Each deal state sweeps the bets into the pot,
			// so InitialPot equals Pot there.
			var states = ReplayerHandStatesBuilder.Build(StarsCash());

			Assert.Equal(new[]
			{
				"Preflop 0.75/0 [] 50+0 60.5+0AhKd 24.75+0.25 49.5+0.5",
				"Preflop 2.25/0 [] 48.5+1.5 60.5+0AhKd 24.75+0.25 49.5+0.5",
				"Preflop 6.75/0 [] 48.5+1.5 56+4.5AhKd 24.75+0.25 49.5+0.5",
				"Preflop 6.75/0 [] 48.5+1.5 56+4.5AhKd 24.75+0.25f 49.5+0.5",
				"Preflop 6.75/0 [] 48.5+1.5 56+4.5AhKd 24.75+0.25f 49.5+0.5f",
				"Preflop 9.75/0 [] 45.5+4.5 56+4.5AhKd 24.75+0.25f 49.5+0.5f",
				"Flop 9.75/9.75 [7c8d2s] 45.5+0 56+0AhKd 24.75+0f 49.5+0f deal",
				"Flop 9.75/9.75 [7c8d2s] 45.5+0 56+0AhKd 24.75+0f 49.5+0f",
				"Flop 15.75/9.75 [7c8d2s] 45.5+0 50+6AhKd 24.75+0f 49.5+0f",
				"Flop 21.75/9.75 [7c8d2s] 39.5+6 50+6AhKd 24.75+0f 49.5+0f",
				"Turn 21.75/21.75 [7c8d2sJh] 39.5+0 50+0AhKd 24.75+0f 49.5+0f deal",
				"Turn 61.25/21.75 [7c8d2sJh] 0+39.5 50+0AhKd 24.75+0f 49.5+0f",
				"Turn 100.75/21.75 [7c8d2sJh] 0+39.5 10.5+39.5AhKd 24.75+0f 49.5+0f",
				"River 100.75/100.75 [7c8d2sJh3c] 0+0 10.5+0AhKd 24.75+0f 49.5+0f deal",
				"River 100.75/100.75 [7c8d2sJh3c] 0+0Tc9c 10.5+0AhKd 24.75+0f 49.5+0f",
				"River 0/0 [7c8d2sJh3c] 97.25+0Tc9c 10.5+0AhKd 24.75+0f 49.5+0f final",
			}, states.Select(Show));
			// Each state is its own snapshot, so stepping back shows the earlier table again.
			Assert.Equal((1.5, 2.25), (states[1].PotOdds.AmountToCall, states[1].PotOdds.Pot));
			// States are numbered 0 to 15 in order.
			Assert.Equal(Enumerable.Range(0, 16), states.Select(x => x.StateIndex));
			Assert.Equal(ActionTypes.Raise, states[2].GetSeatState("Hero").Action.Type);
			// An action belongs to the state it happened in, so the hero's raise does not carry
			// into the next state.
			Assert.Null(states[3].GetSeatState("Hero").Action);
		}

		// What ReplayingHandView and its seat views bind, as the replayer window and the hand plot set it up.
		[Fact]
		public void ReplayerSeatsShowStackBetAndActionAndTheTableThePot()
		{
			var replayer = ReplayerHandViewModelFactory.Create(StarsCash(), null);
			// A size is set so the seats are laid out; four distinct seat locations are checked
			// below.
			replayer.ReplayerSize = new System.Windows.Size(800, 600);
			replayer.OnNextAction();
			replayer.OnNextAction();   // the hero raises to 4.5

			var hero = replayer.Seats.Single(x => x.Nickname == "Hero");
			Assert.Equal((56.0, 4.5, true), (hero.Stack, hero.BetAmount, hero.IsActive));
			Assert.Equal("AhKd", hero.VisibleCards.AggregateToStr(x => x.Abbreviation, ""));
			// 0.75 in blinds + 1.5 + the hero's 4.5.
			Assert.Equal(6.75, replayer.Pot);
			Assert.Equal(4, replayer.Seats.Select(x => x.SeatBounds.Rect.Location).Distinct().Count());
		}
	}
}
