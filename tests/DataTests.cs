/*
 * Tests for settings updates, statistic accumulation, tournament winnings, win-graph points and
 * currency conversion. Tests that change settings run their body inside WithoutSettingsFiles and
 * work on the shared instances reached through I. Several tests end by loading a fresh instance
 * from disk, which proves the values were saved and not just held in memory. Update tests run each
 * update twice and show that its version is recorded and the second run changes nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    /// <summary>
    /// Membership in this xUnit collection keeps these tests from running in parallel with other
    /// tests of the same collection. They share settings files, a data root and singletons.
    /// </summary>
    [Collection("WorkingDirectory")]
    public class DataTests
    {
        // Runs the body without the settings files of the given types, restoring the user's files afterwards.
        internal static void WithoutSettingsFiles(Action body, params string[] paths)
        {
            // A missing file is backed up as null, so that restoring can tell "delete" apart from
            // "write back". A path given twice makes ToDictionary throw before anything is
            // deleted.
            var backups = paths.ToDictionary(x => x, x => File.Exists(x) ? File.ReadAllBytes(x) : null);
            paths.ForEach(File.Delete);
            try
            {
                body();
            }
            finally
            {
                foreach (var backup in backups)
                {
                    // Removes whatever the body wrote before the backup is written back. A file
                    // that did not exist before stays absent.
                    File.Delete(backup.Key);
                    if (backup.Value != null)
                        File.WriteAllBytes(backup.Key, backup.Value);
                }
            }
        }

        [Theory]
        [InlineData(false, true, false, true, false, true, true, true)]
        [InlineData(true, false, false, false, false, false, false, false)]
        public void Update3_1_17TurnsTheNegativeFlagsIntoSavedPositiveOnesOnce(bool atAll, bool hud, bool mainPopup, bool separate,
            bool inHud, bool inPopups, bool inStatInfo, bool separateInStatInfo)
        {
            WithoutSettingsFiles(() =>
            {
                // Removing the version makes the update runner treat this update as not yet run.
                ConfigUpdates.I.RunnedVersions.Remove("3.1.17");
                ConfigPreflopDiagram config = ConfigPreflopDiagram.I;
                (config.DoNotDisplaySecondDiagramAtAll, config.DoNotDisplayDoubleDiagramInHUD, config.DoNotDisplaySecondDiagramInMainPopup,
                    config.DisplaySecondDiagramSeparateInStatsPopup) = (atAll, hud, mainPopup, separate);

                UpdateFirstRunner.Run(new Update3_1_17());
                // A new instance loaded from disk shows that the update saved the flags.
                ConfigPreflopDiagram saved = new ConfigPreflopDiagram().Load();
                var expected = (inHud, inPopups, inStatInfo, separateInStatInfo);
                Assert.Equal(expected, (saved.DisplayAlternativeRangeInHUD, saved.DisplayAlternativeRangeInPopups,
                    saved.DisplayAlternativeRangeInStatInfo, saved.SeparateAlternativeRangeInStatInfo));

                // The inputs are flipped and the update is run again. The unchanged result proves
                // the second run did nothing.
                config.DoNotDisplaySecondDiagramAtAll = !atAll;
                config.DisplaySecondDiagramSeparateInStatsPopup = !separate;
                UpdateFirstRunner.Run(new Update3_1_17());
                Assert.Equal(expected, (config.DisplayAlternativeRangeInHUD, config.DisplayAlternativeRangeInPopups,
                    config.DisplayAlternativeRangeInStatInfo, config.SeparateAlternativeRangeInStatInfo));
                // The run version must also be in the saved file, not only in memory.
                Assert.Contains("3.1.17", new ConfigUpdates().Load().RunnedVersions);
            }, new ConfigUpdates().Path, new ConfigPreflopDiagram().Path);
        }

        [Fact]
        public void Update3_2_1_208AddsTheDefaultOmahaTypesWithNewIdsOnce()
        {
            WithoutSettingsFiles(() =>
            {
                ConfigUpdates.I.RunnedVersions.Remove("3.2.1.208");
                // Default() resets the shared list. All Omaha types are then removed, and an entry
                // with Id 4 is added to collide with an id the update could pick.
                List<GameTypeOption> types = ConfigGameTypes.I.Default().GameTypes;
                types.RemoveAll(x => x.GameType.IsOmaha);
                types.Add(new GameTypeOption { Id = 4, GameType = types[0].GameType });

                UpdateFirstRunner.Run(new Update3_2_1_208());
                List<GameTypeOption> saved = new ConfigGameTypes().Load().GameTypes;
                // 7 entries, 3 of them Omaha, so the 4 non-Omaha entries are kept. All ids are
                // distinct, so the new Omaha entries avoided the taken Id 4.
                Assert.Equal((7, 3), (saved.Count, saved.Count(x => x.GameType.IsOmaha)));
                Assert.Equal(7, saved.Select(x => x.Id).Distinct().Count());

                // The Omaha types are removed again. The second run must not add them back,
                // because the version is now recorded.
                types.RemoveAll(x => x.GameType.IsOmaha);
                UpdateFirstRunner.Run(new Update3_2_1_208());
                Assert.DoesNotContain(types, x => x.GameType.IsOmaha);
            }, new ConfigUpdates().Path, new ConfigGameTypes().Path);
            // Puts the shared instance back to its defaults, so later tests do not see the changed
            // list.
            ConfigGameTypes.I.Default();
        }

        [Fact]
        public void Update3_2_1_177AddsStraddleToAllPositionMasksOfFiltersWrittenBefore2018_01_10()
        {
            ModelModule.LoadProtoMetadata();
            // Filters are saved under Directories.Root, so pointing it at a fresh temporary folder
            // keeps the test away from real filters.
            string root = Directories.Root, dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directories.Root = dir;
            try
            {
                Workflow.RegisterInstance(new Repository<Filter>());
                // All ten seat positions without Straddle. Only a mask equal to this one is
                // expected to gain Straddle.
                const Positions allTen = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;
                Filter Save(Positions positions, int year)
                {
                    var action = new ActionInFilter(ActionTypes.Raise, true) { Positions = positions };
                    var filter = new Filter { Streets = { new StreetFilterOptions { Street = Streets.Preflop, ActionRows = { new ActionRow { Actions = { action } } } } } }.SaveEntity();
                    // The update judges a filter's age by its file's write time, so the date is
                    // set to January 1 of the given year.
                    File.SetLastWriteTime(filter.GetFilePath(), new DateTime(year, 1, 1));
                    return filter;
                }
                Filter old = Save(allTen, 2017), partial = Save(Positions.BTN | Positions.CO, 2017), recent = Save(allTen, 2019);

                Update3_2_1_177.UpdateFilters();

                // Reads the filter back from its file, so the check sees what the update wrote and
                // not the in-memory object.
                Positions Stored(Filter x) => ProtoHelper.DeserializeFromFile<Filter>(x.GetFilePath()).GetAllActions().Single().Positions;
                Assert.Equal((allTen | Positions.Straddle, Positions.BTN | Positions.CO, allTen), (Stored(old), Stored(partial), Stored(recent)));
                // Both pre-2018 filters are marked as updated, even the partial one whose
                // positions were left alone. The 2019 filter is not marked.
                Assert.Equal((true, true, false), (old.IsUpdatedIn3_2_1_177, partial.IsUpdatedIn3_2_1_177, recent.IsUpdatedIn3_2_1_177));
            }
            finally
            {
                Directories.Root = root;
                Workflow.RegisterInstance<Repository<Filter>>(null);
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Every check counts as an opportunity. The player wins exactly when it is a case, the
        /// profit is used both as action profit and as amount won, and a nonzero id marks the hand
        /// as played against that hero.
        /// </summary>
        private static CheckFilterData Check(bool isCase, double profit, byte vsHeroId = 0) => new CheckFilterData
        {
            HitCaseOpp = { Opp = true, Case = isCase },
            HitedAction = new ActionInHand { Type = ActionTypes.Call },
            PlayerInHand = new PlayerInHand(null) { IsWinner = isCase },
            ActionProfit = profit,
            AmountWon = profit,
            IsVsHero = vsHeroId != 0,
            HeroId = vsHeroId
        };

        [Fact]
        public void StatDataKeepsTheRunningMeanAndPopulationDeviationOfProfitAndMergesToTheSame()
        {
            // Profits 2 and 4 are cases and 50 is not. Against hero 7 there are two cases and
            // three opportunities.
            StatData first = new StatData().Update(Check(true, 2)).Update(Check(true, 4, 7)).Update(Check(false, 50, 7));
            StatData second = new StatData().Update(Check(true, 9, 7));
            StatData all = first.Clone().Update(Check(true, 9, 7));
            StatData merged = first.Clone().AddData(second);

            foreach (StatData data in new[] { all, merged })
            {
                // Only cases add profit: 2 + 4 + 9 = 15 over 3 cases, with all 4 checks counting
                // as opportunities.
                Assert.Equal((3, 4, 15f, 15f, 3), (data.Cases, data.Opportunities, data.ActionProfit, data.AmountWon, data.WonHandCases));
                Assert.Equal(5, data.ActionProfitAverage, 4);
                // The mean is 5, the deviations are -3, -1 and 4, and their squares sum to 26.
                // Dividing by 3, not 2, gives the population deviation.
                Assert.Equal(Math.Sqrt(26.0 / 3), data.ActionProfitDispersion, 4);
                Assert.Equal((2, 3), (data.VsHeroStatValue(7).Cases, data.VsHeroStatValue(7).Opps));
            }
            // The original stays at (2 + 4) / 2 = 3, so Clone copies and later updates or merges
            // leave the source untouched.
            Assert.Equal((2, 3, 3f), (first.Cases, first.Opportunities, first.ActionProfitAverage));
        }

        [Fact]
        public void StatDataRecordsPostflopGroupsBoardsSizingsAndNextActionsAndMergesThemById()
        {
            var sizing = new BetSizingOption { ActionType = ActionTypes.Bet };
            CheckFilterData check = Check(true, 3);
            check.Hand = new Hand { IdInDatabase = 42, DatePlayed = new DateTime(2020, 5, 1) };
            check.HitedAction.Type = ActionTypes.Bet;
            check.NextVillainsAction = new ActionInHand { Type = ActionTypes.Raise };
            check.HitCaseOpp.Hit = true;
            check.HitedGroups = new List<int> { 11, 12 };
            check.HitedBoardGroups = new List<ushort> { 3 };
            check.BetSizingData.Add(new BetSizingCheckData { Id = 5, Case = true, Opp = true, BetSizingOption = sizing });
            // Sizing 5 is a case and an opportunity, while sizing 6 is only an opportunity.
            check.BetSizingData.Add(new BetSizingCheckData { Id = 6, Opp = true, BetSizingOption = sizing });

            StatData data = new StatData().Update(check);
            // Merging the data with its own clone doubles the counts but must not duplicate the
            // hand entries.
            data.AddData(data.Clone());

            // Hand 42 is listed once for each of groups 11 and 12, each with sizing 5, the case.
            // Sizing 6 does not appear here.
            Assert.Equal(new[] { (42, 11, 5), (42, 12, 5) }, data.PostflopDiagramData.HandsIds.Select(x => (x.HandId, x.FilterGroupId, x.BetSizingId)));
            BoardGroupStatData board = data.GetBoardGroupStatData(3);
            // Two cases and two opportunities with profit 3 each give 6.
            Assert.Equal((2, 2, 6.0), (board.Cases, board.Opportunites, board.ActionProfit));
            Assert.Equal(new[] { (5, 2, 2), (6, 0, 2) }, data.BetSizingDataSet.Datas.Select(x => (x.BetSizingId, x.Cases, x.Opps)));
            // After the merge, the villain's raise counts twice as a Raise case, and its
            // opportunity is also counted twice under Fold.
            Assert.Equal((2, 2), (data.NextActionsStatDatas.Villains.Cases[ActionTypes.Raise], data.NextActionsStatDatas.Villains.Opps[ActionTypes.Fold]));

            PostflopDiagramDataProxy proxy = data.GetPostlopDiagramDataProxy(new Filter { GroupsIds = { 12 } }, false);
            // A proxy built for group 12 keeps the same StatData and finds hand 42 in that group.
            Assert.Equal((data, 42), (proxy.StatData, proxy.Hands[12].Single().HandId));
        }

        [Fact]
        public void StatDataPutsPreflopCasesAndSecondDiagramOpportunitiesIntoTheirCells()
        {
            // Builds a preflop check whose filter asks for the second diagram. Hero's last action
            // in the filter is a raise, and the hand's date varies with its id.
            CheckFilterData Preflop(int handId, string cards, ActionTypes type, bool isCase)
            {
                CheckFilterData check = Check(isCase, 1);
                check.IsPreflopFilter = true;
                check.Filter = new Filter { BuildSecondDiagram = true };
                check.Hand = new Hand { IdInDatabase = handId, DatePlayed = new DateTime(2020, 5, handId) };
                check.PlayerInHand.PocketCards = new PocketCardsHoldem(cards);
                check.HitedAction.Type = type;
                check.LastHerosActionTypeInFilter = ActionTypes.Raise;
                return check;
            }

            StatData data = new StatData().Update(Preflop(1, "AhKh", ActionTypes.Raise, true)).Update(Preflop(2, "7c2d", ActionTypes.Call, false))
                .Update(Preflop(3, "7d2s", ActionTypes.Raise, false));

            // In the asserts below, hand 1 is the raise case in its cell. Hand 2, the call that is
            // not a case, is listed under false in its own cell. Hand 3, a raise that is not a
            // case, appears in neither list of that cell.
            PreflopDiagramDataProxy proxy = data.PreflopDiagramData.GetDataProxy(false, 0, true, null, false, true, 0);
            Assert.Equal(new[] { 1 }, proxy.GetHands(true, 1));
            Assert.Equal(new[] { 2 }, proxy.GetHands(false, 163));
            Assert.Empty(proxy.GetHands(true, 163));
        }

        [Fact]
        public void TournamentsWinDataCountsFinishesRebuysAndBountiesIntoRoi()
        {
            var data = new TournamentsWinData();
            Assert.Equal(0, data.RoiInPercents);

            data.OnFinishedTournament(30, 10);
            data.OnFinishedTournament(0, 10);
            // Prizes 30 against buy-ins 20 give net 10 and ROI 10 / 20 = 0.5.
            Assert.Equal((0.5, 10.0), (data.Roi, data.NetWon));
            data.OnDidRebuy(10, 1);
            data.AddBounty(6, 10);
            // The rebuy raises buy-ins to 30 and the bounty raises prizes to 36, so ROI is 6 / 30
            // = 20%.
            Assert.Equal((36.0, 30.0, 20.0), (data.Prizes, data.BuyIns, Math.Round(data.RoiInPercents, 6)));
            data.RollbackTournament(30, 10, 6);
            // Prizes drop by 30 only (36 to 6), buy-ins drop by 10, and one finished tournament
            // and one buy-in are removed.
            Assert.Equal((6.0, 20.0, 1, 2), (data.Prizes, data.BuyIns, data.CompletedTournamentsCount, data.BuyinsCount));

            ConfigCurrencies.I.EuroToUsdRatio = 1.1;
            data = new TournamentsWinData().Add(new PlayerTournamentSummary { Prize = 40, RebuysCount = 1, HandsCount = 5 },
                new TournamentInfo { BuyIn = 10, Currency = Currencies.Euro }, Currencies.Dollar);
            // Two euro buy-ins of 10 at 1.1 give 22 dollars. The prize of 40 becomes 44, so ROI is
            // (44 - 22) / 22 = 1.
            Assert.Equal((22.0, 1.0, 5), (Math.Round(data.BuyIns, 6), Math.Round(data.Roi, 6), data.HandsCount));
        }

        [Fact]
        public void PlayerWinningsSummaryOfATournamentHandCountsTheFinishAndBounty()
        {
            var hand = new Hand { IsTourney = true, TournamentInfo = new HandTournamentInfo { BuyIn = 9, Rake = 1, Currency = ConfigCurrencies.I.MainCurrency } };
            var player = new PlayerInHand(hand) { TournamentInfo = { LeftTournament = true, Prize = 30, Bounty = 5 } };

            PlayerWinningsSummary summary = PlayerWinningsSummary.FromPlayerInHand(player, hand).Clone();
            // The prize of 30 and the bounty of 5 add up to 35. The buy-in of 9 plus rake 1 gives
            // 10, so ROI is (35 - 10) / 10 = 2.5 after one hand.
            Assert.Equal((35.0, 10.0, 1, 2.5), (summary.TournamentsWinData.Prizes, summary.TournamentsWinData.BuyIns, summary.TotalHandsCount, summary.TournamentsWinData.Roi));

            summary = PlayerWinningsSummary.FromTournamentSummary(new PlayerTournamentSummaryParseData { Prize = 20 },
                new TournamentSummaryParseData { BuyInWithRake = 10, Currency = ConfigCurrencies.I.MainCurrency });
            // A prize of 20 on a buy-in of 10 with rake gives ROI 1.
            Assert.Equal(1.0, summary.TournamentsWinData.Roi);
            // A summary in another currency: the prize is converted as the buy-in is.
            ConfigCurrencies.I.EuroToUsdRatio = 1.1;
            summary = PlayerWinningsSummary.FromTournamentSummary(new PlayerTournamentSummaryParseData { Prize = 20 },
                new TournamentSummaryParseData { BuyInWithRake = 10, Currency = Currencies.Euro });
            Assert.Equal(1.0, summary.TournamentsWinData.Roi, 6);
        }

        [Fact]
        public void WinGraphPointsDifferenceAddsBackToTheLaterPointAndSurvivesSerialization()
        {
            var start = new WinGraphPoint { Date = new DateTime(2020, 1, 1, 18, 0, 0), HandsCount = 900, AmountWon = 10, AmountWonInBB = 5, AllinEVInBB = 4 };
            var end = new WinGraphPoint { Date = new DateTime(2020, 1, 1, 21, 0, 0), HandsCount = 1200, AmountWon = 40, AmountWonInBB = 20, AmountWonAtSDInBB = 2, AmountWonWithoutSDInBB = 18, AllinEVInBB = 25, TimePlayed = TimeSpan.FromHours(1) };

            // The difference of the two points spans 18:00 to 21:00, and adding it back to the
            // start must give the end point's values.
            WinGraphVector change = end - start;
            WinGraphPoint rebuilt = WinGraphPoint.FromWinGraphVector(start.ToVector(), start.Date).Add(change);
            // A protobuf round trip of the rebuilt point must keep every value.
            WinGraphPoint stored = ProtoBuf.Serializer.DeepClone(rebuilt);

            Assert.Equal(TimeSpan.FromHours(3), change.Period);
            foreach (WinGraphPoint point in new[] { rebuilt, stored })
                Assert.Equal((end.HandsCount, end.AmountWon, end.AmountWonInBB, end.AmountWonAtSDInBB, end.AmountWonWithoutSDInBB, end.AllinEVInBB, end.TimePlayed),
                    (point.HandsCount, point.AmountWon, point.AmountWonInBB, point.AmountWonAtSDInBB, point.AmountWonWithoutSDInBB, point.AllinEVInBB, point.TimePlayed));
        }

        [Theory]
        [InlineData(10, Currencies.Euro, Currencies.Pound, 8.8)]
        [InlineData(10, Currencies.Pound, Currencies.Dollar, 12.5)]
        [InlineData(10, Currencies.Points, Currencies.Points, 10)]
        [InlineData(10, Currencies.Points, Currencies.Dollar, 0)]
        [InlineData(10, Currencies.PlayMoney, Currencies.Euro, 0)]
        public void ConvertCurrenciesGoesThroughDollars(double amount, Currencies from, Currencies to, double expected)
        {
            ConfigCurrencies.I.EuroToUsdRatio = 1.1;
            ConfigCurrencies.I.PountToUsdRatio = 1.25;
            Assert.Equal(expected, amount.ConvertCurrencies(from, to), 6);
            // The float overload is checked with 4 decimals, as float cannot hold the values as
            // precisely.
            Assert.Equal(expected, ((float)amount).ConvertCurrencies(from, to), 4);
        }

        [Fact]
        public void CurrencySymbolsAndUnitsMapBothWays()
        {
            foreach (Currencies currency in new[] { Currencies.Dollar, Currencies.Euro, Currencies.Pound, Currencies.Yuan, Currencies.IndianRupee })
            {
                // Each currency must round-trip through its abbreviation, its amount unit and its
                // currency value.
                Assert.Equal(currency, currency.ToAbbreviation().ReadCurrency());
                Assert.Equal(currency, currency.ToAmountUnits().ToCurrencyOrCatch());
                Assert.Equal(currency, currency.ToCurrency().ToCurrencies());
            }
            // Chips have no currency. The nullable form returns null and the OrCatch form throws.
            Assert.Null(AmountUnits.Chip.ToCurrency());
            Assert.Throws<InvalidOperationException>(() => AmountUnits.Chip.ToCurrencyOrCatch());
        }

        [Fact]
        public void DataViewSettingsKeepChangedDefaultsThroughSaveAndLoad()
        {
            WithoutSettingsFiles(() =>
            {
                new ConfigDataViewGeneral { IsOpportunitiesInScopes = false, MaxOppsToEnableStatOpacity = 0, Display99InsteadOf100 = true, OppsForegroundBrush = "#FF112233" }.Save();
                ConfigDataViewGeneral loaded = new ConfigDataViewGeneral().Load();
                // Values changed away from their defaults survive save and load. The unset
                // MaxValueToDisplayOneDecimal loads as 10.
                Assert.Equal((false, 0, true, "#FF112233", 10.0), (loaded.IsOpportunitiesInScopes, loaded.MaxOppsToEnableStatOpacity, loaded.Display99InsteadOf100, loaded.OppsForegroundBrush, loaded.MaxValueToDisplayOneDecimal));
            }, new ConfigDataViewGeneral().Path);
        }
    }
}
