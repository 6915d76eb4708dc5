/*
 * Checks reports, sessions and report filters against a fixture database that is imported once and
 * built. It holds five cash Omaha hands of Hero, rewritten from one sample at chosen minutes so
 * they form two sessions, plus one tournament hand. Before each test, the test constructor reuses
 * the fixture's services and resets the report and session settings that earlier tests change.
 * Report view models update in the background, so tests poll with WaitFor. The filter tests
 * capture state through StateObserver, and the last tests call the session split and
 * ReportHandDataFilter.Hits directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using ClientServerCommon;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Import.Deals.Hands;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Poker.Entities;

namespace CalsaLia.Tests
{
    /// <summary>The database of the reports tests: five Omaha cash hands of Hero (two sessions) and a tournament hand, built.</summary>
    public class ReportsTestDatabase : TestDatabase
    {
        /// <summary>
        /// Names the fixture database for the TestDatabase base, which builds it.
        /// </summary>
        public const string Name = "calsalia_test_reports";

        /// <summary>
        /// The sender that TestDb.RegisterStatsServices is given together with the fixture's cache
        /// and repository.
        /// </summary>
        private class Sender : IEncryptedMessageSender
        {
            public Decryptor Decryptor { get; } = new Decryptor(Enumerable.Range(1, 16).Select(x => (byte)x).ToArray(), new byte[16]);
        }

        /// <summary>
        /// Use runs first so the import finds its services; ImportFolder must report 6 hands: the 5
        /// Omaha copies and the tournament hand.
        /// </summary>
        public ReportsTestDatabase() : base(Name)
        {
            Use();
            Assert.Equal(6, TestDb.ImportFolder(folder =>
            {
                var omaha = File.ReadAllText(Data("StarsOmaha"));
                var start = new DateTime(2021, 12, 26, 17, 0, 0);
                // Minute offsets of the copies: the 100 minute gap between 20 and 120 splits them
                // into sessions of 3 and 2 hands.
                var minutes = new[] { 0, 10, 20, 120, 125 };
                // Copy i gets game number 23000000050i and the time start plus m CET, with ET six
                // hours earlier; for m = 120 that is 19:00:00 CET and 13:00:00 ET, with the hour
                // not zero-padded.
                File.WriteAllText(Path.Combine(folder, "Omaha.txt"), string.Join("\r\n\r\n\r\n", minutes.Select((m, i) => omaha
                    .Replace("#230000000003", "#23000000050" + i)
                    .Replace("2021/12/26 17:00:00 CET [2021/12/26 11:00:00 ET]", start.AddMinutes(m).ToString("yyyy/MM/dd H:mm:ss") + " CET [" + start.AddMinutes(m - 360).ToString("yyyy/MM/dd H:mm:ss") + " ET]"))));
                TestDb.CopyHands(folder, "StarsTourney");
            }));
            // Builds stats for the imported hands so that reports and sessions can read them.
            TestDb.BuildStats();
        }

        private static string Data(string name) => TestDb.HandFile(name);

        /// <summary>
        /// Field initializers run before the base constructor, so Use, called from the constructor,
        /// already sees these instances.
        /// </summary>
        private readonly PsdCache psdCache = new PsdCache();
        private readonly TournamentInfoRepository tournaments = new TournamentInfoRepository();

        /// <summary>The connection and the services, the same instances each time.</summary>
        public override void Use()
        {
            base.Use();
            ModelModule.LoadProtoMetadata();
            LargeObjectsTableHelper.CreateTableIfNotExists();
            var filters = new Repository<Filter>();
            // Starts the filter repository with an empty list before it is registered.
            filters.ListObjects.Clear();
            Workflow.RegisterInstance(filters);
            Workflow.RegisterInstance(new PreparedFiltersRepository());
            Workflow.Get<PreparedFiltersRepository>().GetFiltersGraphToImport(null);
            TestDb.RegisterStatsServices(new Sender(), psdCache, tournaments);
            Workflow.RegisterInstance(new ImportStateProvider());
        }
    }

    [Collection("Database")]
    public class ReportsTests : IClassFixture<ReportsTestDatabase>
    {
        private static readonly NicknameRoom Hero = new NicknameRoom("Hero", Rooms.PokerStars);

        /// <summary>
        /// Runs before every test: it rebinds the shared services and sets no saved filter state,
        /// cash reports, an all-time date range and cash sessions.
        /// </summary>
        public ReportsTests(ReportsTestDatabase database)
        {
            database.Use();
            ConfigReports.I.FiltersState = null;
            ConfigReports.I.IsCashReportsSelected = true;
            ConfigSessions.I.DateRange = new ReportDateRange { AllTime = true, DateEnds = DateTime.Now };
            ConfigSessions.I.IsTourniesSessionsSelected = false;
        }

        /// <summary>
        /// Polls every 20 ms for up to 30 seconds, then asserts once more so a timeout fails on the
        /// final value.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            var until = DateTime.Now.AddSeconds(30);
            while (!condition() && DateTime.Now < until)
                Thread.Sleep(20);
            Assert.True(condition());
        }

        /// <summary>
        /// A row reads as title, hand count and net won in big blinds, with "0.##" dropping
        /// trailing zeros: 17.40 prints as "17.4".
        /// </summary>
        private static string Rows(ReportViewModel report) => string.Join(", ", report.Rows.Select(x => $"{x.Title} {x.HandsCount} {x.NetWonInBB:0.##}"));

        [Fact]
        public void ReportsAreBuiltFromThePlayersHandsAndFollowTheFilterChips()
        {
            var vm = new ReportsWindowViewModel();
            vm.OnPlayerSelected(Hero);
            WaitFor(() => vm.SelectedReport.IsUpdated);
            // All five hands are copies of one hand, so each nets 17.4 / 5 = 3.48 bb.
            Assert.Equal("Omaha PL 25$, 6max 5 17.4", Rows(vm.SelectedReport));
            Assert.Equal(Hero, ConfigReports.I.LastSelectedPlayer);

            vm.SelectedCashReport = vm.CashReports[1];
            WaitFor(() => vm.SelectedReport.IsUpdated);
            // The second cash report groups by position, and every copy is Hero on the button.
            Assert.Equal("BTN 5 17.4", Rows(vm.SelectedReport));

            // From the 15th minute of a session on: only the hand at 17:20.
            var state = vm.ReportFilterState;
            state.IsPopupOpened = true;
            // Session one has hands at minutes 0, 10 and 20, and session two at 120 and 125, which
            // is 0 and 5 minutes in; only the hand at minute 20 is 15 or more minutes in.
            state.ReportFilter.ReportHandDataFilter.CurrentSessionLengthMinutes.Left = 15;
            state.ApplyFilterCommand.Execute(null);
            WaitFor(() => vm.SelectedReport.IsUpdated);
            Assert.Equal("BTN 1 3.48", Rows(vm.SelectedReport));
            Assert.Single(state.FilterCells);
            // The cash report not shown is not rebuilt by the filter change.
            Assert.False(vm.CashReports[0].IsUpdated);
            Assert.NotNull(ConfigReports.I.FiltersState.CustomFilter);

            // Removing the only chip clears the custom filter and brings back all five hands.
            state.RemoveFilterCellCommand.Execute(state.FilterCells[0]);
            WaitFor(() => vm.SelectedReport.IsUpdated);
            Assert.Equal("BTN 5 17.4", Rows(vm.SelectedReport));
            Assert.Null(ConfigReports.I.FiltersState.CustomFilter);

            // Tournament hands also meet the tournament rules: no bounty in this one.
            vm.IsCashReportsSelected = false;
            WaitFor(() => vm.SelectedReport.IsUpdated);
            Assert.Equal(1, vm.SelectedReport.Rows.Sum(x => x.HandsCount));
            // A table size bound of 9 still keeps the tournament hand; the bounty rule then
            // removes it.
            state.ReportFilter.TournamentTableSize.Left = 9;
            state.ApplyFilterCommand.Execute(null);
            WaitFor(() => vm.SelectedReport.IsUpdated);
            Assert.Equal(1, vm.SelectedReport.Rows.Sum(x => x.HandsCount));
            state.ReportFilter.HasBounty = true;
            state.ApplyFilterCommand.Execute(null);
            WaitFor(() => vm.SelectedReport.IsUpdated);
            Assert.Empty(vm.SelectedReport.Rows);
        }

        [Fact]
        public void SessionsOfThePlayerAreSplitByBreaks()
        {
            var vm = new SessionsWindowViewModel();
            vm.OnPlayerSelected(Hero);
            WaitFor(() => vm.CashSessions.IsLoaded);
            // Newest session first, each shown as end and start in minutes after 17:00: "125-120
            // 2" is the later session and "20-0 3" the earlier one.
            Assert.Equal("125-120 2, 20-0 3", string.Join(", ", vm.CashSessions.Sessions.Select(x =>
                $"{x.DateEnd.Minute + (x.DateEnd.Hour - 17) * 60}-{x.DateStart.Minute + (x.DateStart.Hour - 17) * 60} {x.HandsCount}")));

            vm.IsTourneysMode = true;
            WaitFor(() => vm.TournamentSessions.IsLoaded);
            Assert.Equal(1, vm.TournamentSessions.Sessions.Single().TournamentsCount);
            Assert.True(ConfigSessions.I.IsTourniesSessionsSelected);
        }

        private class StateObserver : IReportFiltersStateChangedObserver
        {
            public ReportFiltersStateInfo State;

            /// <summary>
            /// Keeps only the last state passed, which the filter tests read back.
            /// </summary>
            public void OnReportFiltersStateChanged(ReportFiltersStateInfo state, bool isFilterChanged) => State = state;
        }

        [Fact]
        public void AFilterSavedToAFileIsReactivatedFromTheRecentList()
        {
            // The file goes in a fresh GUID-named folder, which is deleted with it at the end.
            var path = Path.Combine(Path.GetTempPath(), "calsalia_reports_" + Guid.NewGuid().ToString("N"), "zoom.rf");
            var observer = new StateObserver();
            var state = new ReportFilterStateViewModel(observer, new ZenreVex.DataView.Reports.ReportFilterSaveLoad(), null);
            state.ReportFilter.ReportHandDataFilter.IsZoom = true;
            state.ApplyFilterCommand.Execute(null);
            Assert.NotNull(observer.State.CustomFilter);

            // Saving makes the file the active filter.
            state.FileDialog.SaveAs(path);
            Assert.Equal(path, state.ActiveFilterFilePath);
            // Reset clears the active file and the chips, but the file stays in the recent list
            // handed to the observer.
            state.ResetFilterCommand.Execute(null);
            Assert.Equal((null, null, 0), (state.ActiveFilterFilePath, state.ActiveFilter, state.FilterCells.Count));
            Assert.Equal(new[] { path }, observer.State.LastFiltersFiles);

            // Activating from the recent list loads the file as the active filter instead of a
            // custom filter.
            state.LastFiltersDialog.ActivateFilterCommand.Execute(state.LastFiltersDialog.LastFilters[0]);
            Assert.Equal((path, true, 1), (observer.State.ActiveFilterFile, state.ActiveFilter.ReportHandDataFilter.IsZoom, state.FilterCells.Count));
            Assert.Null(observer.State.CustomFilter);
            Assert.True(state.LastFiltersDialog.LastFilters[0].IsActive);

            // The saved state brings the file back as the active filter.
            var restored = new ReportFilterStateViewModel(observer, new ZenreVex.DataView.Reports.ReportFilterSaveLoad(), observer.State);
            Assert.Equal((path, 1), (restored.ActiveFilterFilePath, restored.FilterCells.Count));
            Directory.Delete(Path.GetDirectoryName(path), true);
        }

        // "Won hand" alone narrows the report: the applied filter is reported and keeps the hands won only.
        [Fact]
        public void WonHandAloneIsAppliedAndKeepsTheHandsWon()
        {
            var observer = new StateObserver();
            var state = new ReportFilterStateViewModel(observer, new ZenreVex.DataView.Reports.ReportFilterSaveLoad(), null);
            state.ReportFilter.ReportHandDataFilter.WonHand = true;
            state.ApplyFilterCommand.Execute(null);
            var data = new ReportHandData { BBAmount = 25, BbAmountInDollarsOrChips = 0.25, TableSize = 6, InitialPlayersCount = 6, InitialStackSize = 2500, AmountWon = -2.5 };
            // A loss of 2.5 is not a won hand; the win of 4 below is.
            Assert.False(observer.State.CustomFilter.ReportHandDataFilter.Hits(data));
            data.AmountWon = 4;
            Assert.True(observer.State.CustomFilter.ReportHandDataFilter.Hits(data));
        }

        [Fact]
        public void ASessionEndsAfterMoreThanHalfAnHourWithoutHands()
        {
            var start = new DateTime(2024, 1, 1, 12, 0, 0);
            // Sorted, the minutes are 0, 30, 61 and 62. The 30 minute gap keeps 0 and 30 together,
            // and the 31 minute gap splits them from 61 and 62. Sessions come newest first: 2
            // hands from minute 61, then 2 from minute 0.
            var sessions = SessionsHelper.GetSessions(new[] { 61, 0, 30, 62 }.Select(m => new ReportHandData { Date = start.AddMinutes(m) }));
            Assert.Equal("2 61, 2 0", string.Join(", ", sessions.Select(x => x.HandsCount + " " + (x.DateStart - start).TotalMinutes)));
        }

        [Theory]
        [InlineData("rangeUnknownCards", false)]
        [InlineData("rangeHit", true)]
        [InlineData("rangeEmpty", true)]
        [InlineData("fishVpipWithoutFish", false)]
        [InlineData("noLimitOnPotLimit", false)]
        [InlineData("straddleRequired", false)]
        [InlineData("firstRaiserUnknown", false)]
        public void HandDataFilter_MoreRules(string rule, bool hits)
        {
            // A pot-limit hand on the button with no hole cards, no fish VPIP, no straddle and no
            // first raiser known; each case adds one rule that this data meets or misses.
            var data = new ReportHandData { Date = new DateTime(2024, 1, 1, 12, 0, 0), BBAmount = 25, BbAmountInDollarsOrChips = 0.25, TableSize = 6, InitialPlayersCount = 6, InitialStackSize = 2500, Position = Positions.BTN, IsPotLimit = true };
            var filter = new ReportHandDataFilter();
            switch (rule)
            {
                // All 169 hold'em starting hand classes are selected, yet data without a hole card
                // cell does not hit.
                case "rangeUnknownCards": filter.PreflopRange = new PreflopRangeHoldem(Enumerable.Repeat(true, 169).ToArray()); break;
                // The range holds cell 7 and the hand's cards are in cell 7, so the hand hits.
                case "rangeHit": filter.PreflopRange = new PreflopRangeHoldem(); filter.PreflopRange.AddHandNumber(7); data.HoleCardsCellNmb = 7; break;
                // An empty range keeps every hand.
                case "rangeEmpty": filter.PreflopRange = new PreflopRangeHoldem(); break;
                case "fishVpipWithoutFish": filter.MaxFishVpip = new Range(40, 100); break;
                case "noLimitOnPotLimit": filter.IsNoLimit = true; break;
                case "straddleRequired": filter.HasStraddle = true; break;
                // A first raiser in CO is required, but the data has none, so the hand is left
                // out.
                case "firstRaiserUnknown": filter.PositionsOfFirstRaiser = Positions.CO; break;
            }
            Assert.Equal(hits, filter.Hits(data));
        }
    }
}
