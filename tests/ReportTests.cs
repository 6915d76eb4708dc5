using System.Globalization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Xunit;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.DataView.Reports;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    public class ReportTests
    {
        static ReportTests() => ModelModule.LoadProtoMetadata();

        /// <summary>
        /// Defaults: NL 50, 6-max, BTN, a stack of 100 big blinds. The hand starts at hour 23, the
        /// first action preflop is a raise and on the flop a bet, and there is no turn action.
        /// </summary>
        private static ReportHandData Row(int bb = 50, int tableSize = 6, bool zoom = false, bool limit = false, bool omaha = false) => new ReportHandData
        {
            Date = new DateTime(2026, 1, 1, 23, 0, 0), Room = Rooms.PokerStars, BBAmount = bb, BbAmountInDollarsOrChips = bb / 100.0,
            Currency = Currencies.Dollar, IsZoom = zoom, IsLimit = limit, IsOmaha = omaha, TableSize = tableSize,
            InitialPlayersCount = tableSize, Position = Positions.BTN, InitialStackSize = bb * 100,
            FirstActionsOnStreets = new[] { ActionTypes.Raise, ActionTypes.Bet }
        };

        private static WinningsReportRow TitleRow(ReportHandData data) => new WinningsReportRow { Title = ReportGameType.FromReportHandData(data) };

        [Fact]
        public void ResultsPolicy_GroupsHandsByGameType()
        {
            var policy = new ResultsReportPolicy();
            // GroupBy keeps first-seen order: the two Fast rows, then the limit row, then the HU
            // row.
            var groups = new[] { Row(zoom: true), Row(zoom: true), Row(400, limit: true), Row(tableSize: 2) }.GroupBy(policy.GetGroup).ToList();

            Assert.Equal(new[] { 2, 1, 1 }, groups.Select(x => x.Count()));
            // bb 400 gives 4.0 in dollars, shown for limit as 4$/8$.
            Assert.Equal(new[] { "NL 50$, 6max, Fast", "LIM 4$/8$, 6max", "NL 50$, HU" }, groups.Select(x => x.Key.ToString()));
        }

        [Theory]
        [InlineData(ListSortDirection.Ascending, "NL 25$, 6max|NL 50$, HU|NL 50$, 6max|NL 50$, 6max, Fast")]
        [InlineData(ListSortDirection.Descending, "NL 50$, 6max, Fast|NL 50$, 6max|NL 50$, HU|NL 25$, 6max")]
        public void ResultsSorter_OrdersByBlindsTableSizeThenFlags(ListSortDirection direction, string expected)
        {
            // Lower blinds come first. At equal blinds HU comes before 6max, and a plain table
            // before Fast. Descending reverses the whole order.
            var rows = new List<WinningsReportRow> { TitleRow(Row(zoom: true)), TitleRow(Row(25)), TitleRow(Row()), TitleRow(Row(tableSize: 2)) };
            rows.Sort(new ResultsReportSorter { SortDirection = direction }.Compare);
            Assert.Equal(expected, string.Join("|", rows.Select(x => x.Title.ToString())));
        }

        [Theory]
        [InlineData(ListSortDirection.Ascending, "Straddle,BB,BTN,UTG")]
        [InlineData(ListSortDirection.Descending, "Straddle,UTG,BTN,BB")]
        public void PositionsSorter_PutsStraddleFirst(ListSortDirection direction, string expected)
        {
            // Straddle stays first in both directions; only the other positions are reversed.
            var rows = new[] { Positions.BTN, Positions.Straddle, Positions.UTG, Positions.BB }.Select(x => new WinningsReportRow { Title = x }).ToList();
            rows.Sort(new PositionsReportSorter { SortDirection = direction }.Compare);
            Assert.Equal(expected, string.Join(",", rows.Select(x => x.Title)));
        }

        [Fact]
        public void ReportFilter_SavedAndLoaded()
        {
            var filter = new ReportFilter { RebuysRange = new Range(1, 3) };
            filter.ReportHandDataFilter.Room = Rooms.PokerStars;
            filter.ReportHandDataFilter.BbAmount = new Range(0.5, 2);
            filter.ReportHandDataFilter.DatePlayedHourLeft = 22;
            filter.TournamentInfoFilter.HasBounty = true;
            // A unique temp folder, so parallel or repeated runs never share the file.
            var path = Path.Combine(Path.GetTempPath(), "calsalia_rep_" + Guid.NewGuid(), "filter.rf");
            var saveLoad = new ReportFilterSaveLoad();

            saveLoad.Save(new ReportFilterFileInfo(filter, path));
            var loaded = saveLoad.Load(path);

            Assert.Equal(path, loaded.FileName);
            Assert.True(filter.Equals(loaded.Filter));
            Assert.False(loaded.Filter.HitsAllHands());
            Assert.True(new ReportFilter().HitsAllHands());
            // A missing file gives null, not an exception.
            Assert.Null(saveLoad.Load(path + ".missing"));
            Directory.Delete(Path.GetDirectoryName(path), true);
        }

        [Theory]
        [InlineData("default", true)]
        [InlineData("omaha", false)]
        [InlineData("bb", false)]
        [InlineData("hours22to3", true)]
        [InlineData("hours1to5", false)]
        [InlineData("stack50to80", false)]
        [InlineData("bigBlindOnly", false)]
        [InlineData("raisedPreflopBetFlop", true)]
        [InlineData("checkedFlop", false)]
        [InlineData("calledTurn", false)]
        public void HandDataFilter_Hits(string rule, bool hits)
        {
            // Each rule is checked against the default Row.
            var filter = new ReportHandDataFilter();
            switch (rule)
            {
                case "omaha": filter.IsOmaha = true; break;
                case "bb": filter.BbAmount = new Range(1, 2); break;
                // The range 22 to 3 wraps past midnight, so hour 23 hits. Hour 23 is outside 1 to
                // 5.
                case "hours22to3": filter.DatePlayedHourLeft = 22; filter.DatePlayedHourRight = 3; break;
                case "hours1to5": filter.DatePlayedHourLeft = 1; filter.DatePlayedHourRight = 5; break;
                // The row's stack of 100 big blinds is outside 50 to 80.
                case "stack50to80": filter.InitialStacksize = new Range(50, 80); break;
                case "bigBlindOnly": filter.PlayerPositions = Positions.BB; break;
                case "raisedPreflopBetFlop": filter.ActionFilter.FirstActions[Streets.Preflop] = ActionTypes.Raise; filter.ActionFilter.FirstActions[Streets.Flop] = ActionTypes.Bet; break;
                case "checkedFlop": filter.ActionFilter.FirstActions[Streets.Flop] = ActionTypes.Check; break;
                // The row has no turn action, so any turn rule misses.
                case "calledTurn": filter.ActionFilter.FirstActions[Streets.Turn] = ActionTypes.Call; break;
            }
            Assert.Equal(hits, filter.Hits(Row()));
        }

        [Theory]
        [InlineData("default", true)]
        [InlineData("bounty", false)]
        [InlineData("buyInKnownOnly", false)]
        [InlineData("room", false)]
        public void TournamentFilter_Hits(string rule, bool hits)
        {
            var filter = new ReportFilter().TournamentInfoFilter;
            switch (rule)
            {
                case "bounty": filter.HasBounty = true; break;
                case "buyInKnownOnly": filter.BuyIn = new Range(1, 100); break;
                case "room": filter.Room = Rooms.PokerStars; break;
            }
            // A PartyPoker tournament with no bounty and no buy-in set, so a buy-in range misses.
            Assert.Equal(hits, filter.Hits(new TournamentInfo { Room = Rooms.PartyPoker, TableSize = 9, TotalPlayers = 180, InitialStacksizeInBb = 100 }));
        }

        [Fact]
        public void StreetPlotInfo_GroupsRunsOfFolds()
        {
            var street = new ZenreVex.ParseAndProcess.StreetData { Street = Streets.Preflop, InitialPot = 1.5 };
            foreach (var type in new[] { ActionTypes.Fold, ActionTypes.Fold, ActionTypes.Raise, ActionTypes.Call, ActionTypes.Fold })
                street.Actions.Add(new ZenreVex.ParseAndProcess.ActionInHand { Type = type, Nickname = type.ToString() });

            var info = StreetHandPlotInfo.FromStreetData(street);

            // Consecutive folds collapse into one entry, and a lone fold also becomes a group,
            // with a count of 1.
            Assert.Equal("2,Raise,Call,1", string.Join(",", info.Actions.Select(x => x is MultipleFoldsActionHandPlotInfo m ? m.FoldsCount.ToString() : ((SingleActionHandPlotInfo)x).Nickname)));
            Assert.Equal(2, ((MultipleFoldsActionHandPlotInfo)info.Actions[0]).FoldActions.Count);
        }

        [Theory]
        [InlineData("days", "12.04.2024 10:00", "15.04.2024 10:00")]
        [InlineData("lastWeek", "08.04.2024 0:00", "15.04.2024 0:00")]
        [InlineData("specific", "01.04.2024 0:00", "03.04.2024 0:00")]
        public void DateRange_SelectedSpan(string option, string start, string end)
        {
            // "days" reaches 3 days back from DateEnds at the same hour. "lastWeek" spans 7 days
            // up to midnight of DateEnds' day.
            var model = new ReportDateRange { DateEnds = new DateTime(2024, 4, 15, 10, 0, 0), IsLastDaysSelected = option == "days", LastDaysCount = 3, LastWeek = option == "lastWeek" };
            if (option == "specific")
            {
                model.IsSpecificDatesSelected = true;
                model.DateStarts = new DateTime(2024, 4, 1);
                // A specific end date includes that whole day: the span ends at the next midnight.
                model.DateEnds = new DateTime(2024, 4, 2);
            }
            var vm = new ReportDateRangeViewModel();
            vm.SetModel(model);
            Assert.Equal(3, vm.LastDaysCount);
            Assert.Equal(start + " - " + end, vm.SelectedDateStart.ToString("dd.MM.yyyy H:mm", CultureInfo.InvariantCulture) + " - " + vm.SelectedDateEnd.ToString("dd.MM.yyyy H:mm", CultureInfo.InvariantCulture));
        }

        [Fact]
        public void DateRange_EditingHoursSelectsThemAndApplyNotifies()
        {
            var vm = new ReportDateRangeViewModel();
            // The applied range and the shown one are the same object, so editing the hours is the
            // only change.
            vm.SetModel(vm.LastAppliedDateRange = new ReportDateRange { AllTime = true, DateEnds = DateTime.Now });
            ReportDateRange applied = null;
            vm.DateRangeChanged += x => applied = x;

            // Clearing AllTime and typing hours selects the last-hours option without a separate
            // choice.
            vm.AllTime = false;
            vm.LastHoursCount = 5;
            vm.ApplyRangeCommand.Execute(null);

            Assert.True(applied.IsLastHoursSelected);
            Assert.Equal(5, applied.LastHoursCount);
            Assert.Equal(5, (vm.SelectedDateEnd - vm.SelectedDateStart).TotalHours, 3);
        }

        [Fact]
        public void FilterHelper_TracksSessionLength()
        {
            var filter = new ReportFilter();
            filter.ReportHandDataFilter.CurrentSessionLengthMinutes = new Range(20, 60);
            var helper = new ReportFilterHelper { ReportFilter = filter };
            var start = new DateTime(2024, 1, 1, 12, 0, 0);
            // The helper keeps session state, so rows must come in date order. The lazy Select
            // runs once, at ToArray. Minute 120 follows an 80-minute gap and starts a new session,
            // so 120 and 130 are 0 and 10 minutes in; only 25 and 40 lie within 20 to 60.
            var hits = new[] { 0, 10, 25, 40, 120, 130 }.Select(m => { var r = Row(); r.Date = start.AddMinutes(m); return helper.ProcessReportHandData(r); });
            Assert.Equal(new[] { false, false, true, true, false, false }, hits.ToArray());
        }

        [Fact]
        public void TournamentSummary_KeepsRunningRoi()
        {
            var summary = new TournamentWinGraphSummary();
            // NetWon adds first minus second: 20 − 10 + 5 = 15. The paid two won 30 for 20, so Roi
            // is 10 / 20 = 0.5, and the freeroll adds nothing to it.
            summary.IncrementWinnings(30, 10);
            summary.IncrementWinnings(0, 10);
            summary.IncrementWinnings(5, 0);
            Assert.Equal(0.5, summary.Roi, 6);
            Assert.Equal(15, summary.NetWon);
            Assert.Equal(3, summary.TournamentsCount);
        }

        [Fact]
        public void TournamentSummary_FreerollsAddNoRoiTerm()
        {
            var summary = new TournamentWinGraphSummary();
            summary.IncrementWinnings(5, 0);
            summary.IncrementWinnings(30, 10);
            // The freeroll first does not change Roi: 20 / 10 = 2.0.
            Assert.Equal(2.0, summary.Roi, 6);
        }
    }
}
