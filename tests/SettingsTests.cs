using System;
using System.Collections.Generic;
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
using ZenreVex.FilterEditor;
using ZenreVex.Import;
using ZenreVex.Import.Deals.Hands;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.RangeResearch;

namespace CalsaLia.Tests
{
    /// <summary>
    /// The range research database: the three Stars hands imported and their stats built with filters 1 (preflop call or
    /// raise) and 2 (preflop raise). Without a licence only the Omaha hand (Hero raises, Bb calls, Sb folds) and the
    /// tournament give stats.
    /// </summary>
    public class RangeResearchDatabase : TestDatabase
    {
        public const string Name = "calsalia_test_settings_range";

        /// <summary>
        /// Sender gives the stats services an IEncryptedMessageSender whose Decryptor is built
        /// locally from this fixed key, with no key request to a vendor server.
        /// </summary>
        private static readonly byte[] Key = Enumerable.Range(1, 16).Select(x => (byte)x).ToArray();

        private class Sender : IEncryptedMessageSender
        {
            public Decryptor Decryptor { get; } = new Decryptor(Key, new byte[16]);
        }

        /// <summary>
        /// Builds a preflop-only filter with one ActionRow per row, every action in it marked true.
        /// Filter(1, [Call], [Raise]) has two rows, so either a call or a raise matches.
        /// </summary>
        public static Filter Filter(int id, params ActionTypes[][] rows) => new Filter
        {
            Id = id,
            Name = "F" + id,
            Streets = { new StreetFilterOptions { Street = Streets.Preflop, ActionRows = rows.Select(r => new ActionRow { Actions = r.Select(a => new ActionInFilter(a, true)).ToList() }).ToList() } }
        };

        public static string Data(string name) => TestDb.HandFile(name);

        public RangeResearchDatabase() : base(Name)
        {
            ModelModule.LoadProtoMetadata();
            Use();
            var filters = new Repository<Filter>();
            // Cleared so the repository holds only filters 1 and 2, the ids the tests' expected
            // stats refer to (F2 in the custom-filter case).
            filters.ListObjects.Clear();
            filters.ListObjects.AddRange(new[] { Filter(1, new[] { ActionTypes.Call }, new[] { ActionTypes.Raise }), Filter(2, new[] { ActionTypes.Raise }) });
            // Registered before the import and the stats build below, so those steps find them in
            // Workflow.
            Workflow.RegisterInstance(filters);
            Workflow.RegisterInstance(new PreparedFiltersRepository());
            TestDb.RegisterStatsServices(new Sender(), new PsdCache(), new TournamentInfoRepository());
            LargeObjectsTableHelper.CreateTableIfNotExists();

            // Copies the three Stars hand files into the import folder, then imports them.
            TestDb.ImportFolder(folder => TestDb.CopyHands(folder, "StarsCash", "StarsOmaha", "StarsTourney"));
            TestDb.BuildStats();
            // Flushed so the built stats are in the database before the tests read them back with
            // a fresh PlayersBaseStatsRepository.Load().
            Workflow.Get<PlayersBaseStatsRepository>().FlushChanges();
        }
    }

    [Collection("Database")]
    public class SettingsTests : IClassFixture<RangeResearchDatabase>
    {
        private readonly RangeResearchDatabase database;

        public SettingsTests(RangeResearchDatabase database)
        {
            this.database = database;
            ModelModule.LoadProtoMetadata();
        }

        // The Omaha game type: Hero (raise) and Bb (call) hit filter 1, Sb folds; Alpha plays only the tournament.
        [Theory]
        [InlineData("[1] > 50", 0, 100, null, 0, "Bb 1, Hero 1 |")]
        [InlineData("[1] > 50 &&", 0, 100, null, 0, " |")] // a malformed expression matches nobody
        [InlineData("", 0, 10, null, 0, "Sb 1 |")] // VPIP range: only Sb never put money in
        [InlineData("", 0, 100, "PartyPoker", 0, " |")]
        [InlineData("", 0, 100, null, 2, "Bb 1, Hero 1, Sb 1 | F2 1/3")] // custom filter: raises over the found players
        [InlineData("", 0, 100, null, 2, " |", true)] // stopped at once: an empty result, saved all the same
        public void ARangeReportFindsThePlayersWhoseStatsMatch(string expression, double vpipLeft, double vpipRight, string room, int customFilterId, string expected, bool stopped = false)
        {
            // Points at the fixture's database again before reading, as every test here does.
            database.Use();
            // Fresh repositories are loaded and registered, so the builder reads the players and
            // stats the fixture saved.
            var players = new PlayersRepository();
            players.Load();
            Workflow.RegisterInstance(players);
            Workflow.Get<PlayersBaseStatsRepository>().Load();
            Workflow.RegisterInstance(new PsdCache());
            // Only the game type option of the Omaha hand is used. Line endings are turned into \n
            // before parsing.
            var omaha = Hand.FromHandHistoryOrThrow(File.ReadAllText(RangeResearchDatabase.Data("StarsOmaha")).Replace("\r\n", "\n"), null, new RegHelper_EveryoneFish());
            var report = new RangeReport
            {
                Id = 5,
                GameTypeOptionId = omaha.GameTypeOption.Id,
                Expression = new StatisticalExpression { Value = expression },
                BaseStatsRange = new BaseStatsRange { Vpip = new Range(vpipLeft, vpipRight) },
                Room = room == null ? (Rooms?)null : (Rooms)Enum.Parse(typeof(Rooms), room),
                CustomFilter = customFilterId == 0 ? null : customFilterId.GetEntity<Filter>()
            };
            // The observer is sized by PlayersCount. The saved header then reports
            // PlayersProcessed equal to PlayersCount, or 0 when stopped.
            var observer = new RangeReportBuildObserver(players.PlayersCount);

            // With stopped set, the token is created already cancelled. The build processes
            // nobody, and the empty result still goes through SaveReport.
            var data = new RangeReportBuilder(observer).BuildReportAsync(report, new CancellationToken(stopped)).Result;
            var service = new RangeResearchDbService();
            service.SaveReport(new RangeReportResult { Data = data, Header = new RangeReportResultHeader(report, data.PlayersFound, observer.PlayersProcessedWhileFinding, observer.LoadedPlayers, observer.HandsProcessed, DateTime.Now) });
            var saved = service.GetReport(5);

            // The format is players as "nick hands" sorted, then " |", then one " F<filter id>
            // cases/opportunities" per stat. For example, "F2 1/3" means one raise out of three
            // opportunities among the found players.
            Assert.Equal(expected, string.Join(", ", saved.Data.Players.Select(x => x.Nickname + " " + x.Hands).OrderBy(x => x)) + " |" +
                string.Concat(saved.Data.StatDatas.Select(x => $" F{x.Key} {x.Value.Cases}/{x.Value.Opportunities}")));
            Assert.Equal((stopped ? 0 : players.PlayersCount, data.Players.Count), (saved.Header.PlayersProcessed, saved.Header.PlayersLoaded));
            // Deleting also removes the header, so id 5 is free for the next case of the theory.
            service.DeleteReport(5);
            Assert.Null(service.GetReportHeader(5));
        }

        [Fact]
        public void TheReportFormSavesItsEditsAndACustomPopupDropsTheCustomFilter()
        {
            database.Use();
            // Directories.Root points at a fresh temporary folder while the test runs and is put
            // back in finally.
            string root = Directories.Root, dir = Path.Combine(Path.GetTempPath(), "settings" + Guid.NewGuid().ToString("N"));
            try
            {
                Directories.Root = dir;
                // Registered empty under the temporary root, so the Single() below sees only this
                // report.
                Workflow.RegisterInstance(new Repository<RangeReport>());
                Workflow.RegisterInstance(new Repository<PopupProfile>());
                Workflow.RegisterInstance(new Repository<PlayerAlias>());
                var report = new RangeReport { Name = "R", CustomFilter = RangeResearchDatabase.Filter(9, new[] { ActionTypes.Raise }) }.SaveEntity();
                var viewModel = new RangeReportViewModel(report, new RangeResearchDbService());

                // Each property set saves the report at once. Nothing calls save, yet the
                // repository read below sees both changes.
                viewModel.IsReg = true;
                // Choosing a custom popup turns off the custom-filter report and makes the custom
                // filter dialog unavailable.
                viewModel.CustomPopupDialog.Entity = new Popup();

                // A new repository reads back what was stored, not the view model's instance.
                var saved = new Repository<RangeReport>().ListObjects.Single();
                Assert.Equal((true, false, true, false), (saved.IsReg, saved.IsCustomFilterReport, saved.IsCustomPopupReport, viewModel.IsCustomFilterDialogAvailable));
            }
            finally
            {
                Directories.Root = root;
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ASettingsPageSavesItsSingletonAndItLoadsBack()
        {
            var page = SettingsPage.FromConfigAttributes(typeof(SettingsPage).Assembly).Single(x => x.Title == "Hud Data View");
            var viewModel = (ConfigHudDataViewViewModel)page.ViewModel;
            // Kept so finally can put the singleton back.
            bool before = ConfigHudDataView.I.ShowOpportunities;
            try
            {
                viewModel.ShowOpportunities = !before;
                viewModel.MinOppsToShowAutoVsHero = 7;
                // Save writes through the singleton ConfigHudDataView.I. A new instance's Load()
                // reads it back from the file.
                page.Save();

                var loaded = new ConfigHudDataView().Load();
                Assert.Equal((!before, 7), (loaded.ShowOpportunities, loaded.MinOppsToShowAutoVsHero));
            }
            finally
            {
                ConfigHudDataView.I.ShowOpportunities = before;
                // Reset to 0 rather than to an earlier value, then saved so the file holds the
                // restored settings.
                ConfigHudDataView.I.MinOppsToShowAutoVsHero = 0;
                ConfigHudDataView.I.Save();
            }
        }

        // BuildStatsHelper saves ConfigHeronames from the build threads: the saves take turns on the file.
        [Fact]
        public void ASettingsFileSavedFromSeveralThreadsAtOnce()
        {
            // Runs 200 saves on 4 threads at a time. The test passes only if none of them throws.
            System.Threading.Tasks.Parallel.For(0, 200, new System.Threading.Tasks.ParallelOptions { MaxDegreeOfParallelism = 4 }, i => ConfigHeronames.I.Save());
        }

        [Fact]
        public void TheRoomsAndFoldersPagesSaveTheHeroNamePreferredSeatAndFolders()
        {
            var pages = SettingsPage.FromConfigAttributes(typeof(SettingsPage).Assembly);
            SettingsPage rooms = pages.Single(x => x.Title == "Rooms"), folders = pages.Single(x => x.Title == "Heronames");
            // Captured before the edits so finally can put both back and save them.
            var (roomOptions, handHistoryFolders) = (ConfigRooms.I.RoomOptions, ConfigHeronames.I.HandHistoryFolders);
            try
            {
                var stars = ((ConfigRoomsViewModel)rooms.ViewModel).Rooms[Rooms.PokerStars];
                stars.Heroname = "Hero";
                // Only the 6-max seat is set. The 9-max seat stays unset and reads back as -1.
                stars.PreferedSeats.Single(x => x.TableSize == 6).PreferedSeat = 3;
                ((ConfigHeronamesViewModel)folders.ViewModel).HandHistoryFolders.Last().Path = @"C:\Hands";
                rooms.Save();
                folders.Save();

                var loaded = new ConfigRooms().Load();
                Assert.Equal(("Hero", 3, -1), (loaded.GetHeroname(Rooms.PokerStars), loaded.GetPreferedSeat(6, Rooms.PokerStars), loaded.GetPreferedSeat(9, Rooms.PokerStars)));
                Assert.Equal(new[] { 6 }, loaded.GetRoomOption(Rooms.PokerStars).PreferedSeats.Select(x => x.TableSize));
                // PartyPoker was never configured, so no option for it is saved.
                Assert.Null(loaded.GetRoomOption(Rooms.PartyPoker));
                Assert.Equal(@"C:\Hands", new ConfigHeronames().Load().HandHistoryFolders.Last().Path);
            }
            finally
            {
                // Restored and saved so the files on disk match what other tests expect.
                ConfigRooms.I.RoomOptions = roomOptions;
                ConfigRooms.I.Save();
                ConfigHeronames.I.HandHistoryFolders = handHistoryFolders;
                ConfigHeronames.I.Save();
            }
        }

        [Fact]
        public void TheFilterEditorsSaveStoresTheFilterAndPublishesItSaved()
        {
            string root = Directories.Root, dir = Path.Combine(Path.GetTempPath(), "settings" + Guid.NewGuid().ToString("N"));
            // Kept so finally can register the earlier Filter repository again.
            var previous = Workflow.Get<Repository<Filter>>();
            try
            {
                Directories.Root = dir;
                Workflow.RegisterInstance(new Repository<Filter>());
                var published = new List<Filter>();
                Action<Filter> onSaved = published.Add;
                Workflow.EventAggregator.GetEvent<MultiEntitySaved<Filter>>().Subscribe(onSaved);

                // Id 0 marks a new filter. Save gives it id 1 in the empty repository, as the
                // assert below checks.
                var filter = new FilterEditorService().Save(RangeResearchDatabase.Filter(0, new[] { ActionTypes.Raise }));

                // Published exactly once, and with the instance Save returned.
                Assert.Equal(new[] { filter }, published);
                Assert.Equal(1, new Repository<Filter>().ListObjects.Single().Id);
            }
            finally
            {
                Workflow.RegisterInstance(previous);
                Directories.Root = root;
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
            }
        }
    }
}
