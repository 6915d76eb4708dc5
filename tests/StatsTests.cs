using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using ClientServerCommon;
using Common;
using Common.CompositeEvents;
using Xunit;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Import.Deals.Hands;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
	/// <summary>The database of the stats tests, built as the program builds it; dropped at the end.</summary>
	public class StatsTestDatabase : TestDatabase
	{
		public const string Name = "calsalia_test_stats";

		public StatsTestDatabase() : base(Name)
		{
		}
	}

	[Collection("Database")]
	public class StatsTests : IClassFixture<StatsTestDatabase>
	{
		private static readonly byte[] Key = Enumerable.Range(1, 16).Select(x => (byte)x).ToArray(), Iv = new byte[16];

		/// <summary>The vendor server's client as far as the licence check reads it.</summary>
		private class Sender : IEncryptedMessageSender
		{
			public Decryptor Decryptor { get; } = new Decryptor(Key, Iv);
		}

		private static string Data(string name, [CallerFilePath] string source = "") => Path.Combine(Path.GetDirectoryName(source), "Data", "Parse", name + ".txt");

		private static Hand Load(string name) => Hand.FromHandHistoryOrThrow(File.ReadAllText(Data(name)).Replace("\r\n", "\n"), null, new RegHelper_EveryoneFish());

		/// <summary>
		/// "Preflop: VR1 PF | PC; Flop: PB @BTN =Straight": per street rows split by '|', actions P/V
		/// (player/villain) + F X C B R, flags 1 (first non-fold action on the street), a (all-in);
		/// @ the player's position, = his river hand value.
		/// </summary>
		private static Filter Filter(int id, string spec)
		{
			var filter = new Filter { Id = id };
			var words = spec.Split(' ');
			foreach (var word in words.Where(x => x.StartsWith("@")))
				filter.HandOptions[HandOptionParameters.PlayersPosition] = (double)(Positions)Enum.Parse(typeof(Positions), word.Substring(1));
			foreach (var word in words.Where(x => x.StartsWith("=")))
				filter.HandStregth.Card.Items.Add(new HandStrengthCardCell { RiverHandValueMask = (HandValues)Enum.Parse(typeof(HandValues), word.Substring(1)) });
			foreach (var street in string.Join(" ", words.Where(x => !x.StartsWith("@") && !x.StartsWith("="))).Split(';'))
			{
				var parts = street.Split(':');
				filter.Streets.Add(new StreetFilterOptions
				{
					Street = (Streets)Enum.Parse(typeof(Streets), parts[0].Trim()),
					ActionRows = parts[1].Split('|').Select(row => new ActionRow
					{
						Actions = row.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(a =>
						{
							var action = new ActionInFilter(new[] { ActionTypes.Fold, ActionTypes.Check, ActionTypes.Call, ActionTypes.Bet, ActionTypes.Raise }["FXCBR".IndexOf(a[1])], a[0] == 'P');
							if (a.Contains("1"))
								action.SetPar(ActionParameters.IsFirstNonFoldActionOnStreet);
							if (a.Contains("a"))
								action.SetPar(ActionParameters.OnlyAllin);
							return action;
						}).ToList()
					}).ToList()
				});
			}
			return filter;
		}

		// StarsCash: Villain One (CO) opens, Hero (BTN) 3-bets, the blinds fold, Villain One calls; flop: he checks, Hero bets,
		// he calls; turn: he bets all-in, Hero calls. He shows a straight, Hero high card; Sleeper sits out.
		[Theory]
		[InlineData("Preflop: PC | PR", "Villain One 1/1, Hero 1/1, BlindGuy 0/1, BigB 0/1")]
		[InlineData("Preflop: VR PR", "Villain One 0/1, Hero 1/1, BlindGuy 0/1, BigB 0/1")]
		[InlineData("Preflop: VR1 PF", "Hero 0/1, BlindGuy 1/1, BigB 1/1")]
		[InlineData("Preflop: PR; Flop: PB", "Villain One 0/1, Hero 1/1")]
		[InlineData("Flop: VB PF", "Villain One 0/1")]
		[InlineData("Flop: VB", "Villain One 1/1")]
		[InlineData("Turn: VBa PC", "Hero 1/1")]
		[InlineData("Preflop: PC | PR @BTN", "Hero 1/1")]
		[InlineData("Preflop: PC | PR =Straight", "Villain One 1/1")]
		public void AFiltersCasesAndOpportunitiesInAHand(string spec, string expected)
		{
			var hand = Load("StarsCash");
			var data = new BuildStatsDataHelper(null, null).GetBuildStatsHandData(hand, new List<FilterGroupProxy>(), new List<FilterCheckProxy> { new FilterCheckProxy(Filter(7, spec), 1) });

			Assert.Equal(expected, string.Join(", ", data.PlayerDatas.Where(x => x.FilterDatas.ContainsKey(7)).Select(x =>
				$"{x.Player.Nickname} {(x.FilterDatas[7].HitCaseOpp.Case ? 1 : 0)}/1")));
			Assert.DoesNotContain(data.PlayerDatas, x => x.Player.Nickname == "Sleeper");
		}

		// The HUD data of a hand holds each player's hits (cases) of the filters that the profile's display options
		// (items' and cells') name, so that those options show and hide; on the HUD menu's switch to another profile
		// (TableHudManager.OnProfileUpdated) the hits are those of the profile shown.
		[Fact]
		public void HudDataHoldsThePlayersHitsOfTheProfilesDisplayFilters()
		{
			var item = new StatPageItem { DisplayOptions = new DisplayOptions { FiltersToHit = { 7 } } };
			item.Content = new StatsTable { Cells = { new StatsTableCell { DisplayOptions = new DisplayOptions { ExcludingFilters = { 8 } } } } };
			var filters = new Repository<Filter>();
			filters.ListObjects.Clear();
			filters.ListObjects.AddRange(new[] { Filter(7, "Preflop: PC | PR"), Filter(8, "Flop: VB"), Filter(9, "Flop: PB") });
			var profiles = new Repository<HudProfile>();
			profiles.ListObjects.Clear();
			profiles.ListObjects.Add(new HudProfile { Id = 1, Popup = new Popup(new[] { new StatPage { StatPageItems = { item } } }) });
			var chosen = new HudProfile { Id = 2, Popup = new Popup(new[] { new StatPage { StatPageItems = { new StatPageItem { DisplayOptions = new DisplayOptions { FiltersToHit = { 9 } } } } } }) };
			var previous = (Workflow.Get<Repository<Filter>>(), Workflow.Get<Repository<HudProfile>>());
			Workflow.RegisterInstance(filters);
			Workflow.RegisterInstance(profiles);
			try
			{
				var hand = Load("StarsCash");
				var datas = ZenreVex.Hud.HudDataHelper.GetHudDataOnHandStart(hand, ZenreVex.Hud.HandSources.AutoImport, hand.HeroPlayer, null, null, null, null).PlayerDynamicDisplayDatas;

				Assert.Equal("Villain One 7 8, Hero 7, BlindGuy , BigB , Sleeper ", string.Join(", ", datas.Select(x => x.Player.Nickname + " " + string.Join(" ", x.HitedDisplayFiltersIds.OrderBy(f => f)))));
				Assert.Equal(new[] { true, true, false, false, false }, datas.Select(x => ZenreVex.DataView.DisplayOptionsHelper.HitsDynamicOptions(item.DisplayOptions, x)));
				datas = ZenreVex.Hud.HudDataHelper.GetHudDataOnActionInHand(hand, ZenreVex.Hud.HandSources.AutoImport, hand.HeroPlayer, null, null,
					ZenreVex.Hud.HudDataHelper.GetHitedDisplayFilters(hand, chosen), null).PlayerDynamicDisplayDatas;
				Assert.Equal(new[] { "Hero" }, datas.Where(x => x.HitedDisplayFiltersIds.Contains(9)).Select(x => x.Player.Nickname));
			}
			finally
			{
				Workflow.RegisterInstance(previous.Item1);
				Workflow.RegisterInstance(previous.Item2);
			}
		}

		// The stake rule of TableHudManager.CreateHud, on answers opened with the session's key. Trial: -1 none, 0 over, 1 active;
		// subscription: 0 none, else the days it still runs (negative: ended).
		[Theory]
		[InlineData("StarsOmaha", -1, 0, 0, 0, true)] // PL big blind 0.25: free
		[InlineData("StarsTourney", -1, 0, 0, 0, true)] // buy-in 1.98: free
		[InlineData("StarsCash", -1, 0, 0, 0, false)] // NL big blind 0.50
		[InlineData("StarsCash", 1, 0, 0, 0, true)]
		[InlineData("StarsCash", 0, 0, 0, 0, false)]
		[InlineData("StarsCash", -1, 50, 0, 30, true)]
		[InlineData("StarsCash", -1, 25, 0, 30, false)]
		[InlineData("StarsCash", -1, 50, 0, -1, false)]
		[InlineData("StarsTourney", -1, 50, 100, 30, false)]
		public void AHandPassesTheLicenceByItsStakes(string name, int trial, int nlMaxBb, int maxBuyIn, int subscriptionDays, bool expected)
		{
			byte[] Encrypt<T>(T info) => SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(info), Key, Iv);
			var trialAnswer = trial < 0 ? new TrialInfoAnswer() : new TrialInfoAnswer { EncryptedTrialInfo = Encrypt(new TrialInfo { IsActive = trial == 1, DaysLeft = 3 }) };
			var licenceAnswer = subscriptionDays == 0 ? null : new LicenseInfoAnswer { EncryptedSubscriptionInfo = Encrypt(new SubscriptionInfo
			{
				IsActive = true, DateEnds = DateTime.Now.AddDays(subscriptionDays), NlCashMaxBb = nlMaxBb, LimCashMaxBb = nlMaxBb, MaxBuyinInCents = maxBuyIn
			}) };
			var decryptor = new Sender().Decryptor;

			Assert.Equal(expected, LicenseProvider.Hits(Load(name), trialAnswer.TrialInfo(decryptor), licenceAnswer?.SubscriptionInfo(decryptor)));
		}

		private static string CaseOpp(PlayerStatisticsData psd, int filterId)
		{
			var stats = psd.GameTypeDatas.Where(x => x.HeroId == 0).Select(x => psd.GetGameTypeDataFull(x.GameTypeId).GetStatData(filterId)).Where(x => x != null).ToList();
			return stats.Count == 0 ? "-" : stats.Sum(x => x.Cases) + "/" + stats.Sum(x => x.Opportunities);
		}

		/// <summary>The database, the four filters and the services that the import and the stats building fetch.</summary>
		private static void UseServices(PsdCache psdCache)
		{
			ModelModule.LoadProtoMetadata();
			ConnectionProvider.IConnectionProvider = ConfigDbServer.I.SetCustomServer(TestDb.Server, StatsTestDatabase.Name);
			LargeObjectsTableHelper.CreateTableIfNotExists();
			var filters = new Repository<Filter>();
			filters.ListObjects.Clear();
			filters.ListObjects.AddRange(new[]
			{
				Filter(1, "Preflop: PC | PR"), Filter(2, "Preflop: PR"), Filter(3, "Preflop: PR; Flop: PB"), Filter(4, "Flop: VB PF")
			});
			Workflow.RegisterInstance(filters);
			Workflow.RegisterInstance(new PreparedFiltersRepository());
			Workflow.Get<PreparedFiltersRepository>().GetFiltersGraphToImport(null);
			TestDb.RegisterStatsServices(new Sender(), psdCache, new TournamentInfoRepository());
		}

		/// <summary>The players repository as DatabaseModule loads it at start; the players that the search of the reports and sessions finds.</summary>
		private static Func<string, string> PlayersSearch()
		{
			var players = new PlayersRepository();
			players.Load();
			Workflow.RegisterInstance(players);
			return text => string.Join(", ", new PlayerDialogViewModel(null) { SearchText = text }.FoundPlayers.Select(x => x.Nickname));
		}

		[Fact]
		public void StatsAreBuiltFromTheImportedHandsSavedAndLoadedBack()
		{
			UseServices(new PsdCache());
			int built = DatabaseService.GetBuiltHandsCount();

			Assert.Equal(3, TestDb.ImportFolder(folder => TestDb.CopyHands(folder, "StarsCash", "StarsOmaha", "StarsTourney")));

			var controller = TestDb.BuildStats();
			Assert.Equal((0, 3, built + 3), (controller.ErrorsCount, controller.HandsProcessedCount, DatabaseService.GetBuiltHandsCount()));

			// Read back from player_pdi and filters_ids. Without a licence the NL 0.50 hand gives nobody statistics; Hero's other
			// hands: the Omaha hand (raise, flop bet) and the tournament (3-bet all-in preflop); Bb called the Omaha raise and
			// folded to the flop bet; Sb folded.
			Workflow.RegisterInstance(new PreparedFiltersRepository());
			var loaded = new PsdCache();
			string Stats(string nickname)
			{
				var psd = loaded.GetPsd(new NicknameRoom(nickname, Rooms.PokerStars));
				return $"{nickname} {psd.TotalHandsCount}: " + string.Join(" ", Enumerable.Range(1, 4).Select(id => CaseOpp(psd, id)));
			}
			Assert.Equal("Hero 2: 2/2 2/2 1/1 -, Bb 1: 1/1 0/1 - 1/1, Sb 1: 0/1 0/1 - -, Alpha 1: 1/1 1/1 - -, Villain One 0: - - - -",
				string.Join(", ", new[] { "Hero", "Bb", "Sb", "Alpha", "Villain One" }.Select(Stats)));
		}

		// Players other than those of the other tests: the database is shared.
		// AutoImportWorker builds the hand at once: its new player is found without a restart, and the statistics reach
		// player_pdi when the program closes (ApplicationHelper.ShutDownExecute publishes ApplicationClosing).
		[Fact]
		public void AutoImportedPlayersAreFoundAtOnceAndTheirStatsSavedOnClosing()
		{
			var psdCache = new PsdCache();
			UseServices(psdCache);
			Workflow.RegisterInstance(new BuildStatsHelper());
			var search = PlayersSearch();
			var folder = Path.Combine(Path.GetTempPath(), "calsalia_auto_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			ConfigHeronames.I.HandHistoryFolders.Add(new FolderModel { Path = folder });
			try
			{
				File.WriteAllText(Path.Combine(folder, "Omaha.txt"), File.ReadAllText(Data("StarsOmaha")).Replace("#230000000003", "#230000000701")
					.Replace("Sb", "Sa").Replace("Bb", "Newcomer").Replace("Hero", "Hiro") + "\r\n\r\n");
				Assert.Equal(1, new AutoImportWorker().ImportNewHands());
				Assert.Equal(("Newcomer", true), (search("newcomer"), psdCache.HasChangedAfterAutoImport()));

				Workflow.EventAggregator.GetEvent<ApplicationClosing>().Publish(null);
				using (var connection = ConnectionProvider.Open())
					Assert.Equal(1, connection.Scalar("SELECT hands_count FROM player_pdi WHERE nickname = 'Newcomer'"));
				Assert.False(psdCache.HasChangedAfterAutoImport());
			}
			finally
			{
				ConfigHeronames.I.HandHistoryFolders.RemoveAll(x => x.Path == folder);
				Directory.Delete(folder, true);
			}
		}

		// The manual import builds the summary before the hands: the hero's result (2nd, $5.35) and the winner's ($8.91, not
		// the 3rd place of the hand) come from it, once; its players are found without a restart.
		[Fact]
		public void AManualImportBuildsTheSummaryOnceBeforeTheHands()
		{
			UseServices(new PsdCache());
			var search = PlayersSearch();
			string Rename(string text) => text.Replace("Hero", "Hiro").Replace("Alpha", "Alfa");
			var folder = Path.Combine(Path.GetTempPath(), "calsalia_summary_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "Tourney.txt"), Rename(File.ReadAllText(Data("StarsTourney"))).Replace("#230000000002", "#230000000702"));
			File.WriteAllText(Path.Combine(folder, "TS20211226 T3300000001 No Limit Hold'em $1.98 + $0.22.txt"), Rename(ImportTests.Summary));

			Assert.Equal(1, new ImportStateProvider().RunManualImport(new[] { folder }, new LightImportFromHandsObserver(), DateTime.MinValue, CancellationToken.None));
			TestDb.BuildStats();
			Directory.Delete(folder, true);

			string Result(string nickname)
			{
				var psd = new PsdCache().GetPsd(new NicknameRoom(nickname, Rooms.PokerStars));
				return $"{psd.WinnningsSummary.TournamentsWinData.Prizes} {psd.WinnningsSummary.TournamentsWinData.CompletedTournamentsCount} {psd.TournamentSummaries.GetSummary(3300000001)?.Prize}";
			}
			Assert.Equal(("5.35 1 5.35", "8.91 1 8.91", "Alfa"), (Result("Hiro"), Result("Alfa"), search("alfa")));
		}
	}
}
