using System;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    /// <summary>
    /// The repository tests' own database (with the large_objects table), as the custom server;
    /// dropped at the end.
    /// </summary>
    public class RepoTestDatabase : TestDatabase
    {
        /// <summary>
        /// The database is named by this constant, so it is separate from the reports tests' one
        /// and each fixture can drop its own.
        /// </summary>
        public const string Name = "calsalia_test_repo";

        public RepoTestDatabase() : base(Name)
        {
        }

        /// <summary>
        /// Runs again for every test. The table is created only after base.Use, so it lands in this
        /// database, and "if not exists" makes repeated calls harmless.
        /// </summary>
        public override void Use()
        {
            base.Use();
            LargeObjectsTableHelper.CreateTableIfNotExists();
        }
    }

    /// <summary>
    /// xUnit never runs two classes of one collection at once. This class and the reports tests
    /// share the database server and the process-wide Workflow and Config singletons.
    /// </summary>
    [Collection("Database")]
    public class RepoTests : IClassFixture<RepoTestDatabase>
    {
        private static readonly GameTypeOption GameType = new GameTypeOption { Id = 1 };
        /// <summary>
        /// xUnit builds a new class instance per test, so each test starts with an empty alias
        /// list.
        /// </summary>
        private readonly Repository<PlayerAlias> aliases = new Repository<PlayerAlias>();

        static RepoTests()
        {
            // Proto metadata is loaded once per type, before any test and before the fixture's
            // Use.
            ModelModule.LoadProtoMetadata();
        }

        public RepoTests(RepoTestDatabase database)
        {
            database.Use();
            // Registering the list through Workflow lets code that looks up the alias repository
            // see the aliases AddAlias puts in it.
            Workflow.RegisterInstance(aliases);
        }

        private static NicknameRoom Ps(string nickname) => new NicknameRoom(nickname, Rooms.PokerStars);

        private PlayerAlias AddAlias(int id, params string[] nicknames)
        {
            // The alias lives only in the in-memory list of the registered repository, and the
            // caller picks the ids.
            var alias = new PlayerAlias { Id = id, Name = "alias" + id, Players = nicknames.Select(Ps).ToList() };
            aliases.ListObjects.Add(alias);
            return alias;
        }

        // How the light import leaves base stats (UpdateBaseStats, FlushChanges) and how RegHelper then reads them after a restart.
        [Fact]
        public void RegHelperTellsHeroMarkerStatsAndAliasesApart()
        {
            var import = new PlayersBaseStatsRepository();
            void Hands(string nick, int count, int vpip, int pfr)
            {
                // The first vpip hands count as VPIP and the first pfr as PFR. The last argument
                // is true on every even hand, so 10 of every 20 hands.
                for (int i = 0; i < count; i++)
                    import.UpdateBaseStats(nick, Rooms.PokerStars, i < vpip, i < pfr, true, false, i % 2 == 0);
            }
            Hands("tight", 20, 4, 3);
            import.FlushChanges();
            Hands("tight", 20, 4, 3); // added to the row of the first flush
            Hands("loose", 40, 24, 4);
            Hands("few", 5, 1, 1);
            Hands("marked", 40, 24, 4);
            import.FlushChanges();

            // A fresh instance reads only what FlushChanges wrote, as after a restart.
            var repository = new PlayersBaseStatsRepository();
            repository.LoadInBackground();
            Workflow.RegisterInstance(repository);
            repository.WaitLoadingPlayers();
            BaseStats tight = repository.Get("tight", Rooms.PokerStars);
            // Two batches of 20: 40 hands, 8 VPIP = 20.0, 6 PFR = 15.0, and 10 + 10 even hands =
            // 20.
            Assert.Equal((40, 20.0, 15.0, 20), (tight.Hands, tight.Vpip, tight.Pfr, tight.LimpOpps));

            var markers = new ColorMarkersRepository();
            markers.LoadAll();
            var regHelper = new RegHelper();
            var provider = new ColorMarkersProvider(markers, new AliasColorMarkersRepository(), regHelper);
            Workflow.RegisterInstance<IColorMarkersProvider>(provider);
            ConfigRooms.I.RoomOptions.Add(new RoomOption { Room = Rooms.PokerStars, Heroname = "hero" });
            try
            {
                // The hero has no stats at all; the room's Heroname alone makes him a regular.
                Assert.True(regHelper.IsReg("hero", Rooms.PokerStars, GameType));
                Assert.True(regHelper.IsReg("tight", Rooms.PokerStars, GameType));
                // The hands of "loose" and "marked" are 24 VPIP of 40 = 60%. "few" has only 5
                // hands.
                Assert.False(regHelper.IsReg("loose", Rooms.PokerStars, GameType));
                Assert.False(regHelper.IsReg("few", Rooms.PokerStars, GameType));
                Assert.False(regHelper.IsReg("unknown", Rooms.PokerStars, GameType));

                // The user's marker wins over the stats, also after a restart.
                Assert.False(regHelper.IsReg("marked", Rooms.PokerStars, GameType));
                provider.SetMarker(Ps("marked").ToPlayerAliasKey(), ConfigColorMarkers.I.ColorMarkers.First(x => x.IsReg));
                Assert.True(regHelper.IsReg("marked", Rooms.PokerStars, GameType));
                // A new repository reads the marker back from the database, not from the
                // provider's memory.
                var reloaded = new ColorMarkersRepository();
                reloaded.LoadAll();
                Assert.Equal(ConfigColorMarkers.I.ColorMarkers.First(x => x.IsReg).Id, reloaded.Get(Ps("marked")));

                // An alias is a regular when its regulars' hands are at least its fish's: 40 vs 40, 0 vs 45.
                Assert.True(regHelper.IsReg(AddAlias(101, "tight", "loose").Id, GameType));
                // "loose" 40 + "few" 5 = 45 fish hands against 0 regular hands.
                Assert.False(regHelper.IsReg(AddAlias(102, "loose", "few").Id, GameType));
                // An unknown alias id answers false instead of throwing.
                Assert.False(regHelper.IsReg(999, GameType));
                // Changed game type settings reach the aliases' answers too.
                Workflow.EventAggregator.GetEvent<Common.CompositeEvents.SingletonChanged<ConfigGameTypes>>().Publish(ConfigGameTypes.I);
                // These limits are wide enough for "loose" and "few" to pass, so alias 102 turns
                // regular under the options passed in.
                Assert.True(regHelper.IsReg(102, new GameTypeOption { Id = 1, FishRegOption = { MinHands = 0, MaxVpip = 100, MaxVpipPfrGap = 100 } }));
            }
            finally
            {
                // ConfigRooms.I is process-wide, so the hero room option must not outlive this
                // test even when an assert fails.
                ConfigRooms.I.RoomOptions.RemoveAll(x => x.Heroname == "hero");
            }
        }

        // What the stats build leaves in player_pdi (PsdCache.GetItem, SaveChanges), read back by the players list and the alias cache.
        [Fact]
        public void BuiltStatsAreSavedAndSummedIntoTheirAlias()
        {
            var build = new PsdCache();
            // a1 has 3 hands, a2 has 5, and each has won 1.5.
            foreach (var (nick, hands) in new[] { ("a1", 3), ("a2", 5) })
            {
                var psd = build.GetItem(Ps(nick));
                psd.TotalHandsCount = hands;
                psd.GetGameTypeDateOrCreate(GameType.Id).HandsCount = hands;
                psd.WinnningsSummary.CashWinData.HandsCount = hands;
                psd.WinnningsSummary.CashWinData.NetWon = 1.5;
            }
            build.SaveChanges();
            // Only the total changes, so the cash and game-type counts of a2 stay at 5.
            build.GetItem(Ps("a2")).TotalHandsCount = 6;
            build.SaveChanges(); // an update, not a second row

            var players = new PlayersRepository();
            players.Load();
            Assert.Equal(5, players.GetPlayer(Ps("a2")).WinningsSummary.CashWinData.HandsCount);
            Assert.Equal(6, players.GetPlayer(Ps("a2")).HandsCount);
            Assert.Equal(2, players.PlayersCount);
            // 3 + 5 cash hands; the second save did not add a third row or double a2.
            Assert.Equal(8, players.CashHandsCount);

            // New caches, so everything below is read from player_pdi.
            var psdCache = new PsdCache();
            var aliasCache = new AliasPsdCache(psdCache) { ClearOnManualImportStopped = true };
            // A newcomer's statistics are empty ones, not kept, so those built later are found.
            var newcomer = psdCache.GetPsd(Ps("nobody"));
            // A nickname with no stored row still gets statistics, with zero hands.
            Assert.Equal((0, "nobody"), (newcomer.GetHandsCount(GameType.Id), newcomer.Player.Nickname));
            Assert.NotSame(newcomer, psdCache.GetPsd(Ps("nobody")));
            AddAlias(201, "a1", "a2", "nobody");
            var aliasPsd = aliasCache.GetAliasPsd(201);
            // 3 players. Totals 3 + 6 = 9. Game-type hands 3 + 5 = 8. Net won 1.5 + 1.5 + 0 = 3.0.
            Assert.Equal((201, 3, 9, 8, 3.0), (aliasPsd.AliasId, aliasPsd.AliasPlayers.Count, aliasPsd.TotalHandsCount,
                aliasPsd.GetHandsCount(GameType.Id), aliasPsd.WinnningsSummary.CashWinData.NetWon));
            Assert.Same(aliasPsd, aliasCache.GetAliasPsd(201));

            // After a manual import the alias is summed again.
            Workflow.EventAggregator.GetEvent<ManualImportStopped>().Publish(null);
            // ClearOnManualImportStopped = true is what drops the cached sum.
            Assert.NotSame(aliasPsd, aliasCache.GetAliasPsd(201));
            // Unlike RegHelper, the alias cache throws for an unknown alias id.
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => aliasCache.GetAliasPsd(299));
        }

        // The notes icon as NotesIconViewLogical builds it: the player's marker, and his hands auto-imported since his notes were last looked at.
        [Fact]
        public void NotesIconShowsThePlayersMarkerAndHisUncheckedHands()
        {
            // No RegHelper is passed, so this provider only holds the markers set here.
            var provider = new ColorMarkersProvider(new ColorMarkersRepository(), new AliasColorMarkersRepository(), null);
            var uncheckedHands = new UncheckedHandsService();
            Workflow.RegisterInstance<IColorMarkersProvider>(provider);
            Workflow.RegisterInstance<IUncheckedHandsService>(uncheckedHands);
            var player = Ps("iconed").ToPlayerAliasKey();
            // The icon is built before the hands and the marker exist, so the asserts below show
            // it follows later changes.
            var icon = new NotesIconManualViewModel(player, GameType, new StatisticsViewContext());
            Assert.Equal((0, null), (icon.UncheckedHandsCount, icon.MarkerColor));

            var hand = new ZenreVex.ParseAndProcess.Hand { Room = Rooms.PokerStars };
            hand.Players.Add(new ZenreVex.ParseAndProcess.PlayerInHand(hand) { Nickname = "iconed" });
            // The same hand is published twice and counted twice, so the count is 2.
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Publish(hand);
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Publish(hand);
            var fish = ConfigColorMarkers.I.ColorMarkers.First(x => !x.IsReg);
            provider.SetMarker(player, fish);
            Assert.Equal((2, fish.Color), (icon.UncheckedHandsCount, icon.MarkerColor));

            uncheckedHands.SetAllHandsChecked(player);   // the marker window, on closing
            Assert.Equal(0, icon.UncheckedHandsCount);
        }

        // Quick notes' groups as a player's notes window makes them and the HUD hands them to the hands' quick-note menus.
        [Fact]
        public void NoteGroupsAreStoredAndReachTheListTheViewsHold()
        {
            var service = new QuickNotesService();
            // The list is taken before the add, so the add must reach this very list instance.
            var held = service.NoteGroups;
            var group = service.AddNoteGroup("river bluff");
            Assert.Contains(group, held);
            // A new service finds the group by id, so it was stored, not only kept in memory.
            var loaded = new QuickNotesService().NoteGroups.Single(x => x.Id == group.Id);
            Assert.Equal("river bluff", loaded.Title);
        }

        // PlayerAliasNotesProvider as the popups use it: nick notes in the database, alias notes in their own files.
        [Fact]
        public void AliasNotesMergeNickNotesUntilSavedForTheAlias()
        {
            var playerNotes = new PlayerNotesProvider();
            var notes = playerNotes.GetNotes(Ps("n1"));
            Assert.True(notes.IsEmpty());
            notes.Notes.Add(new PlayerNote { FilterId = 7, Text = "3-bets light" });
            playerNotes.SaveNotes(notes);
            Assert.Equal("3-bets light", new PlayerNotesProvider().GetNotes(Ps("n1")).Notes.Single().Text);

            var aliasNotes = new AliasNotesProvider(new PlayerNotesProvider());
            // A random id keeps this alias clear of notes files left by other runs; the file is
            // deleted in finally.
            var alias = AddAlias(new Random().Next(1000, int.MaxValue), "n1", "n2");
            string file = new AliasNotesSaveLoad().GetPath(alias.Id);
            try
            {
                // No alias file exists yet, so the alias notes are merged from its nicks: n1's one
                // note, and n2 has none.
                var merged = aliasNotes.GetItem(alias.Id);
                Assert.Equal((alias.Id, 7), (merged.AliasId, merged.Notes.Single().FilterId));
                Assert.Equal(new[] { 7 }, merged.GetFilterIdsWithNotes());

                merged.Notes.Add(new PlayerNote { Text = "alias only" });
                PlayerNotes published = null;
                Workflow.EventAggregator.GetEvent<ZenreVex.DataView.PlayerNotesSaved>().Subscribe(x => published = x);
                aliasNotes.SaveNotes(merged);
                Assert.Same(merged, published);
                var loaded = new AliasNotesProvider(new PlayerNotesProvider()).GetItem(alias.Id);
                // After the save, the alias file holds the nick note and the alias-only note, in
                // that order.
                Assert.Equal(new[] { "3-bets light", "alias only" }, loaded.Notes.Select(x => x.Text));

                // Notes that did not come from an alias are refused.
                Assert.Throws<InvalidOperationException>(() => aliasNotes.SaveNotes(new PlayerNotes()));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
