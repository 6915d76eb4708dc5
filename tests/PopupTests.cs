using System.Collections.Generic;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView.Services;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
	public class PopupTests
	{
		/// <summary>
		/// An edge of 390 leaves room for the count text; the edge of 130 used below does not.
		/// </summary>
		private static readonly PreflopDiagramSize Big = new PreflopDiagramSize { Id = 1, Edge = 390 };

		/// <summary>
		/// Raise hands are numbered from 1 and call hands from 101, so the two lists never share an
		/// id.
		/// </summary>
		private static List<int> Hands(int count, int first = 1) => Enumerable.Range(first, count).ToList();

		private static PreflopDiagramCellRenderData Cell(int cell, int raise, int call, bool? isRaise = true, bool isDouble = true,
			double avgCalled = 1, double avgRaised = 1, PreflopDiagramSize size = null, ConfigPreflopDiagram model = null) =>
			new PreflopDiagramCellRenderData((byte)cell, Hands(raise), Hands(call, 101), avgCalled, avgRaised, isRaise, default(NicknameRoom), isDouble, size ?? Big, model ?? new ConfigPreflopDiagram());

		[Theory]
		[InlineData(3, 2, true, true, "double")]
		[InlineData(3, 0, true, true, "raise")]
		[InlineData(0, 2, true, true, "call")]
		[InlineData(3, 2, true, false, "raise")]   // one diagram: only the filter's kind is drawn
		[InlineData(3, 2, false, false, "call")]
		[InlineData(3, 2, null, false, "raise")]   // unknown action draws as raise
		[InlineData(0, 2, true, false, "none")]
		public void PreflopCellIsDrawnAsItsKindOfHands(int raise, int call, bool? isRaise, bool isDouble, string kind)
		{
			var cell = Cell(0, raise, call, isRaise, isDouble);
			// A double cell wins over raise-only, and raise-only wins over call-only.
			var drawn = cell.IsDoubleCell ? "double" : cell.IsRaiseOnlyCell ? "raise" : cell.IsCallOnlyCell ? "call" : "none";
			Assert.Equal(kind, drawn);
		}

		/// <summary>
		/// The share of hands over combos is compared with the average as a percentage. AA with 6
		/// hands over 6 combos at average 1 is 100, 12 hands is 200 and 3 is 50. The bounds 99 and
		/// 101 are each shared by two ranges.
		/// </summary>
		[Theory]
		[InlineData(6, 1.0, "#AVG")]    // AA: 6 hands / 6 combos = the average share
		[InlineData(12, 1.0, "#HOT")]   // twice the average
		[InlineData(3, 1.0, "#COLD")]
		[InlineData(3, double.NaN, PreflopDiagramCellRenderData.DefaultRaiseColor)] // no average (no data): no range applies
		public void PreflopCellColourComesFromItsShareAgainstTheAverage(int raise, double average, string colour)
		{
			var model = new ConfigPreflopDiagram
			{
				RaiseColorRanges = new List<ColorRange>
				{
					new ColorRange { Range = new Range(0, 99), Color = "#COLD" },
					new ColorRange { Range = new Range(99, 101), Color = "#AVG" },
					new ColorRange { Range = new Range(101, double.PositiveInfinity), Color = "#HOT" }
				}
			};
			Assert.Equal(colour, Cell(0, raise, 0, avgRaised: average, model: model).RaiseColor);
		}

		[Fact]
		public void PreflopCellCountsAreWrittenOnlyWhenTheyFitAndContrastWithTheFill()
		{
			// A single range covering every share paints all call fills light grey.
			var model = new ConfigPreflopDiagram { CallColorRanges = new List<ColorRange> { new ColorRange { Range = Range.ZeroToInf, Color = "#FFF0F0F0" } } };
			var cell = Cell(5, 4, 7, model: model);
			Assert.Equal("4", cell.RaiseHandsCountString);
			Assert.Equal("#FFFFFFFF", cell.RaiseHandsCountBrush);  // on the default dark red
			Assert.Equal("7", cell.CallHandsCountString);
			Assert.Equal("#FF000000", cell.CallHandsCountBrush);   // on light grey
			// All ids from both lists: 4 raise hands and 7 call hands.
			Assert.Equal(new[] { 1, 2, 3, 4, 101, 102, 103, 104, 105, 106, 107 }, cell.GetAllHandsIds().OrderBy(x => x));

			// At an edge of 130 both counts are left out as null.
			var small = Cell(5, 4, 7, size: new PreflopDiagramSize { Edge = 130 });
			Assert.Null(small.RaiseHandsCountString);
			Assert.Null(small.CallHandsCountString);
		}

		[Fact]
		public void PreflopRangeIsExportedWithWeightsAgainstTheMostPlayedCell()
		{
			var cells = new List<PreflopDiagramCellRenderData>
			{
				Cell(0, 6, 0),    // AA 6/6 = 1
				Cell(1, 2, 0),    // AKs 2/4 = 0.5
				Cell(13, 3, 3),   // AKo 6/12 = 0.5 of all hands, 0.25 raise-only
			};
			// A weight of 1 is left unwritten. CardrunnersEV groups cells of equal weight, as a
			// percent, inside one tag pair.
			Assert.Equal("AA,AKs:0.5,AKo:0.5", PreflopDiagramExportHelper.ExportOneCellOneWeight(cells, ExportPreflopRangeFormats.SimplePostflop).ToString());
			Assert.Equal("AA,[50]AKs,AKo[/50]", PreflopDiagramExportHelper.ExportOneCellOneWeight(cells, ExportPreflopRangeFormats.CardrunnersEV).ToString());
			// One colour (all cells share the default raise colour): one mean weight (1 + 0.5 + 0.25) / 3.
			Assert.Equal("AA:0.58,AKs:0.58,AKo:0.58", PreflopDiagramExportHelper.ExportOneColorOneWeight(cells, true, ExportPreflopRangeFormats.SimplePostflop).ToString());
			Assert.Null(PreflopDiagramExportHelper.ExportOneColorOneWeight(new List<PreflopDiagramCellRenderData> { Cell(0, 6, 0) }, false, ExportPreflopRangeFormats.SimplePostflop));

			// There is one line per grid row, holding tab-separated counts of raise plus call
			// hands. The A row is AA 6, AKs 2, AQs 0; the K row starts with AKo 3 + 3 = 6.
			var numbers = PreflopDiagramExportHelper.ExportNumbers(cells).ToString().Split('\n');
			Assert.StartsWith("6\t2\t0", numbers[0]);
			Assert.StartsWith("6\t0", numbers[1]);
		}

		private class Observer : ISwitchProfileDialogObserver
		{
			public readonly List<string> Calls = new List<string>();
			public void OnProfileSwitched(GameTypeOption gameType, int profileId) => Calls.Add("profile " + gameType.Id + " " + profileId);
			public void OnGameTypeSwitched(GameTypeOption gameType, int profileId) => Calls.Add("gametype " + gameType.Id + " " + profileId);
		}

		[Fact]
		public void SwitchDialogTellsTheHudTheChosenProfileAndTheNewGameTypesOwnProfile()
		{
			// Workflow registrations are global, so the previous ones are put back in finally.
			var previousRepository = Workflow.Get<Repository<HudProfile>>();
			var previousProvider = Workflow.Get<IProfileForGametypeProvider>();
			try
			{
				var repository = new Repository<HudProfile>();
				// The repository is emptied first so that only 901 and 902 exist, and 901 is the
				// first stored.
				repository.ListObjects.Clear();
				repository.ListObjects.AddRange(new[] { new HudProfile { Id = 901 }, new HudProfile { Id = 902 } });
				Workflow.RegisterInstance(repository);
				Workflow.RegisterInstance<IProfileForGametypeProvider>(new ProfileForGametypeProvider());
				var cash = new GameTypeOption { Id = 1, HudProfileId = 901 };
				var zoom = new GameTypeOption { Id = 2, HudProfileId = 902 };
				var deleted = new GameTypeOption { Id = 3, HudProfileId = 555 };
				var observer = new Observer();
				var dialog = new SwitchGametypeProfileDialogViewModel<HudProfile>(cash, 901, observer);

				dialog.SelectedProfile = repository.Get(901);   // unchanged: nothing to tell
				dialog.SelectedProfile = repository.Get(902);
				dialog.SelectedGameType = zoom;
				dialog.SelectedGameType = deleted;               // its profile is gone: the first stored one

				// Re-selecting 901 reports nothing, and choosing 902 is reported against game type
				// 1. Zoom reports its own 902. The deleted type's 555 falls back to 901, which the
				// dialog then selects.
				Assert.Equal(new[] { "profile 1 902", "gametype 2 902", "gametype 3 901" }, observer.Calls);
				Assert.Equal(901, dialog.SelectedProfile.Id);
			}
			finally
			{
				Workflow.RegisterInstance(previousRepository);
				Workflow.RegisterInstance(previousProvider);
			}
		}

		/// <summary>
		/// Null Hands stands for a table with no known hands.
		/// </summary>
		private class HandsOnTable : ZenreVex.Import.IHandsOnTableProvider
		{
			public List<ZenreVex.ParseAndProcess.Hand> Hands;
			public List<ZenreVex.ParseAndProcess.Hand> GetLastHandsOnTable(System.IntPtr tableHwnd) => Hands;
			public bool HasHandsOnTable(System.IntPtr tableHwnd) => Hands != null;
		}

		/// <summary>
		/// The hand has one street and a big blind of 2; each row sets its own straddle amount.
		/// </summary>
		private static ZenreVex.ParseAndProcess.Hand LastHand(bool tourney, bool showdown, double straddle, params (ActionTypes type, double amount)[] actions)
		{
			var hand = new ZenreVex.ParseAndProcess.Hand { IsTourney = tourney, HasShowDown = showdown, BBAmount = 2, Straddle = straddle };
			var street = new ZenreVex.ParseAndProcess.StreetData();
			street.Actions.AddRange(actions.Select(x => new ZenreVex.ParseAndProcess.ActionInHand { Type = x.type, Amount = x.amount }));
			hand.StreetDatas.Add(street);
			return hand;
		}

		/// <summary>
		/// A raise of 10 against a big blind of 2 is 5 big blinds. Against a straddle of 4 it is
		/// only 2.5.
		/// </summary>
		[Theory]
		[InlineData("tourney", true)]
		[InlineData("showdown", true)]
		[InlineData("raise 10", true)]            // more than 4 big blinds
		[InlineData("straddle raise 10", false)]  // 2.5 straddles, one action
		[InlineData("call call", true)]           // two players in
		[InlineData("fold call fold", false)]
		[InlineData("none", false)]               // no hands known for the table
		public void HudMenuOffersLastHandsOnlyWhenAHandIsWorthShowing(string hand, bool offered)
		{
			var previous = Workflow.Get<ZenreVex.Import.IHandsOnTableProvider>();
			try
			{
				// The straddle marker is removed first. Other words, such as tourney or showdown,
				// yield no actions.
				var actions = hand.Replace("straddle ", "").Split(' ').Where(x => x == "call" || x == "fold" || x == "raise")
					.Select(x => x == "call" ? (ActionTypes.Call, 2.0) : x == "fold" ? (ActionTypes.Fold, 0.0) : (ActionTypes.Raise, 10.0)).ToArray();
				Workflow.RegisterInstance<ZenreVex.Import.IHandsOnTableProvider>(new HandsOnTable
				{
					Hands = hand == "none" ? null : new List<ZenreVex.ParseAndProcess.Hand> { LastHand(hand == "tourney", hand == "showdown", hand.StartsWith("straddle") ? 4 : 0, actions) }
				});
				var menu = new HudMenuViewModel(new GameTypeOption(), 0, null, System.IntPtr.Zero);
				Assert.Equal(offered, menu.ShowLastHandsCommand.CanExecute(null));
			}
			finally
			{
				Workflow.RegisterInstance(previous);
			}
		}
	}
}
