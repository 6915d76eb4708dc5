using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Common;
using Xunit;
using ZenreVex.Database;
using ZenreVex.Database.Repositories.Players;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.DataView.Controls;
using ZenreVex.DataView.HandList;
using ZenreVex.Import;
using ZenreVex.Poker;
using ZenreVex.Replayer;

namespace CalsaLia.Tests
{
    /// <summary>
    /// Imports the three sample hands once for every test of the class and keeps their ids.
    /// </summary>
    public class HandsTestDatabase : TestDatabase
    {
        public const string Name = "calsalia_test_hands";

        /// <summary>The ids of the stored cash (showdown), Omaha (no showdown) and tournament (showdown) hands, in that order.</summary>
        public readonly List<int> HandIds = new List<int>();

        public HandsTestDatabase() : base(Name)
        {
            Use();
            Workflow.RegisterInstance(new GamenumbersDatabaseProvider());
            Workflow.RegisterInstance(new CheckDuplicates());
            Workflow.RegisterInstance(new PlayersBaseStatsRepository());
            Workflow.RegisterInstance(new UnbuiltTournamentSummariesProvider());
            Assert.Equal(3, TestDb.ImportFolder(folder => TestDb.CopyHands(folder, "StarsCash", "StarsOmaha", "StarsTourney")));
            // Ids are read in list order. The Omaha hand (…003) comes before the tournament
            // (…002), so list order differs from game-number order.
            using (var connection = ConnectionProvider.Open())
                foreach (long gameNumber in new[] { 230000000001, 230000000003, 230000000002 })
                    using (var command = connection.Command("SELECT hh_id FROM handhistory WHERE gamenumber = @p0", gameNumber))
                        HandIds.Add(Convert.ToInt32(command.ExecuteScalar()));
        }

        private static string Data(string name) => TestDb.HandFile(name);
    }

    /// <summary>
    /// Tests in one xUnit collection never run in parallel, and each fixture of this collection
    /// switches the database in use.
    /// </summary>
    [Collection("Database")]
    public class HandsTests : IClassFixture<HandsTestDatabase>
    {
        private readonly HandsTestDatabase database;

        public HandsTests(HandsTestDatabase database)
        {
            this.database = database;
            // Called before each test, since another fixture of the collection may have been used
            // in between.
            database.Use();
        }

        /// <summary>
        /// VpipOpps equals the hand count, so VPIP is vpipCases / hands.
        /// </summary>
        private static PlayerInListViewModel Player(string nick, int hands, int vpipCases, int pfrCases, double won)
        {
            var data = new PlayerHandsData { Player = new NicknameRoom(nick, Rooms.PokerStars), HandsCount = hands };
            data.WinningsSummary.CashWinData.HandsCount = hands;
            data.WinningsSummary.CashWinData.NetWon = won;
            return new PlayerInListViewModel(data, new BaseStats { Hands = hands, VpipOpps = hands, VpipCases = vpipCases, PfrCases = pfrCases });
        }

        /// <summary>The cash filter as the players list edits it: the ranges set in its rows decide who is listed.</summary>
        [Theory]
        [InlineData("Hands", 100, double.PositiveInfinity, "Reg,Fish")]
        [InlineData("Vpip", 40, 100, "Fish,Nit")]
        [InlineData("Won", double.NegativeInfinity, 0, "Fish")]
        [InlineData("Pfr", 0, 4, "Nit")]
        public void CashFilterRangesPickThePlayers(string row, double left, double right, string expected)
        {
            // VPIP is Reg 220/1000 = 22%, Fish 60%, Nit 50%. PFR is Reg 18%, Fish 5%, Nit 0%. So
            // VPIP 40-100 keeps Fish and Nit, and PFR 0-4 keeps only Nit.
            var players = new[] { Player("Reg", 1000, 220, 180, 50), Player("Fish", 200, 120, 10, -30), Player("Nit", 10, 5, 0, 1) };
            PlayersCashFilter applied = null;
            var filter = new PlayersCashFilterViewModel(null, x => applied = x);
            Assert.True(filter.IsDefault);

            // The rows are titled VPIP and PFR, while the InlineData names them Vpip and Pfr.
            var range = filter.Rows.Single(x => x.Title.Replace("VPIP", "Vpip").Replace("PFR", "Pfr") == row);
            range.Left = left;
            range.Right = right;
            filter.ApplyExecute();

            Assert.False(applied.IsDefault());
            Assert.Equal(expected, string.Join(",", players.Where(x => x.HitsFilter(applied)).Select(x => x.PlayerTitle)));
            // Reset applies the default filter, which lists all three players.
            filter.ResetExecute();
            Assert.True(applied.IsDefault());
            Assert.Equal(3, players.Count(x => x.HitsFilter(applied)));
        }

        /// <summary>
        /// The replayer's list loads the hands by id a portion at a time, a filter reloads only the
        /// hands it keeps, clearing it brings all back; without a filter a hand that can't be
        /// added (here the same hand twice) stops the loading.
        /// </summary>
        [Fact]
        public void ReplayerHandsCollectionLoadsFiltersAndClears()
        {
            var hero = new HeroFocusedPlayerProvider();
            var hands = new ReplayerHandsCollection
            {
                PortionSize = 2,
                Source = database.HandIds.Select(x => new HandIdViewPropsBuilder(x).Player(hero).Build()).ToList()
            };

            // With PortionSize 2 over three ids, two come first and the third comes with the next
            // portion.
            hands.LoadFirstPortion().Wait();
            Assert.Equal(database.HandIds.Take(2), hands.Select(x => x.Model.Hand.IdInDatabase));
            Assert.True(hands.HasMoreItems);
            hands.LoadNextPortion().Wait();
            Assert.Equal(database.HandIds, hands.Select(x => x.Model.Hand.IdInDatabase));
            Assert.True(hands.All(x => x.Model.HeroDidVpip));

            hands.ApplyFilter(new ReplayerHandListFilter { HasShowdown = true }).Wait();
            Assert.Equal(new[] { database.HandIds[0], database.HandIds[2] }, hands.Select(x => x.Model.Hand.IdInDatabase));

            // Clearing reloads from the first portion, so only two hands are loaded again.
            hands.ClearFilter().Wait();
            Assert.Null(hands.Filter);
            Assert.Equal(database.HandIds.Take(2), hands.Select(x => x.Model.Hand.IdInDatabase));

            var twice = new ReplayerHandsCollection
            {
                Source = new[] { 0, 0, 1 }.Select(i => new HandIdViewProps(database.HandIds[i]) { PlayerInFocus = "Hero" }).ToList()
            };
            twice.LoadFirstPortion().Wait();
            Assert.Single(twice);
        }

        /// <summary>
        /// A hand list opened with its first hand loaded hands the hand plot all its ids in order,
        /// and the plot steps through them, reading each hand when reached.
        /// </summary>
        [Fact]
        public void HandPlotStepsThroughTheHandList()
        {
            // Only one hand is loaded, yet the provider below gives the plot all three ids.
            var list = new HandViewsLazyCollection(HandIdViewProps.FromHandIds(database.HandIds, x => x.Player("Hero"))) { PortionSize = 1 };
            list.LoadFirstPortion().Wait();
            Assert.Equal("Hero", Assert.Single(list).ProvidePlayerInFocus());

            var ids = list[0].Context.ReplayerHandListProvider.GetReplayerHandList(list[0].Hand).Select(x => x.HandId).ToList();
            Assert.Equal(database.HandIds, ids);
            var navigation = new HandPlotNavigationProviderLazy(ids, 0, new HandsCache());
            Assert.False(navigation.HasPrevious);
            // Next follows the list order, …003 then …002, not game-number order.
            Assert.Equal(230000000003, navigation.Next().GameNumber);
            Assert.Equal(230000000002, navigation.Next().GameNumber);
            Assert.False(navigation.HasNext);
            Assert.Equal(230000000003, navigation.Previous().GameNumber);
        }
    }
}
