/*
 * Drives the hand import from start to finish against its own test database. Each test writes hand
 * history files into a fresh temp folder, imports them through ImportStateProvider, the import
 * view model or the auto-import worker, and then checks observer counters and SQL counts. The
 * constructor points the shared connection provider at the import database and registers the
 * services the import fetches through Workflow, so every test starts after that setup. All tests
 * share one database, so each renames its sample hands into its own game number range and counts
 * only that range.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Common;
using Common.CompositeEvents;
using Xunit;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.Import.Deals.Hands;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
	/// <summary>The database of the import tests, built as the program builds it; dropped at the end.</summary>
	public class ImportTestDatabase : TestDatabase
	{
		/// <summary>
		/// The same name builds the fixture database and points ConnectionProvider at it in the
		/// test constructor, so both must stay equal.
		/// </summary>
		public const string Name = "calsalia_test_import";

		public ImportTestDatabase() : base(Name)
		{
		}
	}

	/// <summary>
	/// Tests in the "Database" collection run one at a time, which matters because each constructor
	/// replaces the global ConnectionProvider.IConnectionProvider.
	/// </summary>
	[Collection("Database")]
	public class ImportTests : IClassFixture<ImportTestDatabase>
	{
		/// <summary>
		/// Written to a summary file in the first test; its tournament number is the one counted
		/// afterwards in tournament_summaries.
		/// </summary>
		internal const string Summary = @"PokerStars Tournament #3300000001, No Limit Hold'em
Buy-In: $1.98/$0.22 USD
9 players
Total Prize Pool: $17.82 USD
Tournament started 2021/12/26 15:00:00 CET [2021/12/26 9:00:00 ET]

  1: Alpha (Germany), $8.91 (50%)
  2: Hero (Canada), $5.35 (30%)
  3: Beta, $3.56 (20%)
  4: Gamma (Peru),

You finished in 2nd place and received $5.35.";

		/// <summary>
		/// xUnit makes a new instance for every test, so this setup runs again before each one;
		/// taking the fixture makes xUnit build the database before the first test.
		/// </summary>
		public ImportTests(ImportTestDatabase database)
		{
			// From here on every ConnectionProvider.Open, including the one in Count, opens the
			// import test database.
			ConnectionProvider.IConnectionProvider = ConfigDbServer.I.SetCustomServer(TestDb.Server, ImportTestDatabase.Name);
			Workflow.RegisterInstance(new GamenumbersDatabaseProvider());
			Workflow.RegisterInstance(new CheckDuplicates());
			Workflow.RegisterInstance(new PlayersBaseStatsRepository());
			Workflow.RegisterInstance(new PsdCache());
			Workflow.RegisterInstance(new UnbuiltTournamentSummariesProvider());
			// Registered under the interface type so that lookups of IUnbuiltHandsProvider find
			// it.
			Workflow.RegisterInstance<IUnbuiltHandsProvider>(new UnbuiltHandsProvider());
		}

		/// <summary>
		/// The caller's source path is filled in at compile time, so Data("Parse/StarsCash.txt")
		/// resolves to the Data/Parse folder beside this source file whatever the working directory
		/// is.
		/// </summary>
		private static string Data(string path, [CallerFilePath] string source = "") => Path.Combine(Path.GetDirectoryName(source), "Data", path);

		private static string NewFolder()
		{
			// A GUID in "N" form (32 hex digits, no dashes) gives each call a folder of its own,
			// so tests never see each other's files.
			var folder = Path.Combine(Path.GetTempPath(), "calsalia_import_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		/// <summary>
		/// Opens a new connection for each query; the cast needs the query to return a 64-bit
		/// integer, which the count(*) queries here do.
		/// </summary>
		private static long Count(string sql)
		{
			using (var connection = ConnectionProvider.Open())
				return (long)connection.Scalar(sql);
		}

		/// <summary>
		/// Counts: the three single-hand files give 3 new hands and the XML file gives 2 more, 5 in
		/// all; Again.txt repeats two of them, giving 2 duplicates and 7 hands read. Six files are
		/// processed (four .txt hand files, the XML and the summary), and notes.doc is not among
		/// them.
		/// </summary>
		[Fact]
		public void AFolderIsImportedOnceWithDuplicatesSkippedAndASummary()
		{
			var folder = NewFolder();
			foreach (var name in new[] { "StarsCash", "StarsOmaha", "StarsTourney" })
				File.Copy(Data("Parse/" + name + ".txt"), Path.Combine(folder, name + ".txt"));
			// Three CRLFs separate hands inside a text file, the separator every test here uses;
			// both hands in this file are already stored from the other files.
			File.WriteAllText(Path.Combine(folder, "Again.txt"),
				File.ReadAllText(Data("Parse/StarsCash.txt")) + "\r\n\r\n\r\n" + File.ReadAllText(Data("Parse/StarsOmaha.txt")));
			File.Copy(Data("Import/IPoker.xml"), Path.Combine(folder, "IPoker.xml"));
			File.WriteAllText(Path.Combine(folder, "TS20211226 T3300000001 No Limit Hold'em $1.98 + $0.22.txt"), Summary);
			File.WriteAllText(Path.Combine(folder, "notes.doc"), "not a hand history");

			var observer = new LightImportFromHandsObserver();
			var state = new ImportStateProvider();
			bool runningOnStart = false, notRunningOnStop = false;
			// The flags record IsManualImportRunning at the moment each event fires: true on start
			// and false by the stop.
			Workflow.EventAggregator.GetEvent<ManualImportStarted>().Subscribe(_ => runningOnStart = state.IsManualImportRunning);
			Workflow.EventAggregator.GetEvent<ManualImportStopped>().Subscribe(_ => notRunningOnStop = !state.IsManualImportRunning);
			// The return value is the number of new hands stored: 3 from text plus 2 from XML.
			Assert.Equal(5, state.RunManualImport(new[] { folder }, observer, DateTime.MinValue, CancellationToken.None));
			// The new hands were handed to the stats building before the import ended.
			Assert.Equal((true, true, 5), (runningOnStart, notRunningOnStop, state.BuildStatsController.HandsProcessedCount));

			Assert.Equal((5L, 5, 2, 1, 6), (Count("SELECT count(*) FROM handhistory"), DatabaseService.GetHandsCount(),
				observer.DuplicatesCount, observer.TournamentSummariesImportedCount, observer.FilesProcessedCount));
			// The speed is read back from the observer so that the text comparison does not depend
			// on timing.
			Assert.Equal($"7 hands, {observer.Speed.Rounded()} hands/s, 2 duplicates", observer.ProgressDetails);
			Assert.Equal((new DateTime(2021, 12, 26, 15, 29, 42), new DateTime(2022, 1, 10, 20, 1, 10)),
				(DatabaseService.MinDatePlayed, DatabaseService.MaxDatePlayed));
			Assert.Equal(1L, Count("SELECT count(*) FROM tournament_summaries WHERE tournament_id = 3300000001"));
			// Smally limped on the button in the second iPoker game and folded to a raise in the first.
			Assert.Equal(1L, Count("SELECT count(*) FROM players WHERE nickname = 'Smally' AND room_id = 5 " +
				"AND vpip_cases = 1 AND vpip_opps = 2 AND pfr_cases = 0 AND limp_cases = 1 AND limp_opps = 1"));
			// Newest first: game 8000000002 before 8000000001; three are asked for but Smally has
			// only two.
			Assert.Equal(new[] { 8000000002L, 8000000001L },
				new LastHandsProvider().GetLastHands(PlayerAliasKey.FromSinglePlayer("Smally", Rooms.IPoker), 3).Select(x => x.GameNumber));

			var again = new LightImportFromHandsObserver();
			// A second pass over the same folder treats all six processed files as already
			// imported, so it stores nothing and handhistory stays at 5.
			Assert.Equal(0, new ImportStateProvider().ImportFiles(new[] { folder }, again, DateTime.MinValue, CancellationToken.None));
			Assert.Equal((6, 0, 5L), (again.DuplicateFilesCount, again.HandsProcessedCount, Count("SELECT count(*) FROM handhistory")));
			Directory.Delete(folder, true);

			// A file left half read by a cancel is not marked imported: the next import reads the rest of it.
			folder = NewFolder();
			// Renaming the game number makes the hands new to the database: Hand(1) holds game
			// 230000000821 and Hand(2) holds 230000000822.
			string Hand(int n) => File.ReadAllText(Data("Parse/StarsCash.txt")).Replace("#230000000001", "#23000000082" + n);
			File.WriteAllText(Path.Combine(folder, "Cut.txt"), Hand(1) + "\r\n\r\n\r\n" + Hand(2));
			var cancelling = new CancellingObserver();
			// The first pass stops on the cancel raised after the first hand; the second pass with
			// a fresh observer must still find both hands.
			new ImportStateProvider().ImportFiles(new[] { folder }, cancelling, DateTime.MinValue, cancelling.Cts.Token);
			new ImportStateProvider().ImportFiles(new[] { folder }, new LightImportFromHandsObserver(), DateTime.MinValue, CancellationToken.None);
			Assert.Equal(2L, Count("SELECT count(*) FROM handhistory WHERE gamenumber BETWEEN 230000000821 AND 230000000822"));
			Directory.Delete(folder, true);
		}

		// A build whose hands fail to be read (the task reading them faults) ends as stopped, not as completed.
		[Fact]
		public void ABuildWhoseHandsFailToBeReadEndsStopped()
		{
			// The enumerator throws on its first MoveNext because the Select lambda throws for the
			// only element.
			var hands = new[] { 0 }.Select<int, Hand>(x => throw new InvalidOperationException("the read failed")).GetEnumerator();
			var worker = new BuildStatsWorker(hands, new BuildStatsHelper(), 2);
			// TrySetResult keeps whichever event arrives first, so a later event cannot change the
			// answer.
			var ended = new TaskCompletionSource<string>();
			worker.Completed += w => ended.TrySetResult("completed");
			worker.Stopped += w => ended.TrySetResult("stopped");
			worker.Start();
			// The 30 second bound turns a hang into a failed assertion instead of a blocked test
			// run.
			Assert.True(ended.Task.Wait(TimeSpan.FromSeconds(30)));
			Assert.Equal("stopped", ended.Task.Result);
		}

		/// <summary>
		/// Calls the base first so the hand is counted, then cancels; the token goes to the import,
		/// which then stops before the file is done.
		/// </summary>
		private class CancellingObserver : LightImportFromHandsObserver
		{
			public readonly CancellationTokenSource Cts = new CancellationTokenSource();

			public override void OnHandImported(HandLightParseResult hand)
			{
				base.OnHandImported(hand);
				Cts.Cancel();
			}
		}

		/// <summary>The files the user picks in the main window's ImportView, imported and built off the calling thread.</summary>
		[Fact]
		public async Task TheImportViewImportsThePickedFilesAndShowsTheResult()
		{
			var folder = NewFolder();
			var files = new[] { Path.Combine(folder, "1.txt"), Path.Combine(folder, "2.txt") };
			// Game numbers 801 to 803; 1.txt holds 801, 2.txt holds 802 and 801 again, and 3.txt
			// sits in the folder without being picked.
			string Hand(int n) => File.ReadAllText(Data("Parse/StarsCash.txt")).Replace("#230000000001", "#23000000080" + n);
			File.WriteAllText(files[0], Hand(1));
			File.WriteAllText(files[1], Hand(2) + "\r\n\r\n\r\n" + Hand(1));
			File.WriteAllText(Path.Combine(folder, "3.txt"), Hand(3));
			Workflow.RegisterInstance(new ImportStateProvider());
			var view = new ImportViewModel();
			// Taken before the import because the shared database may already hold unbuilt hands;
			// the build covers those plus the two new ones.
			int unbuilt = new UnbuiltHandsProvider().GetUnbuiltHands().Count();

			await view.ImportAsync(files);

			Assert.Equal((false, true, false), (view.IsRunning, view.IsCompleted, view.IsFirstImport));
			// Two hands imported (801 and 802), one duplicate (801 again in 2.txt), and no errors.
			Assert.Equal((2, 1, 0, unbuilt + 2), (view.HandsImportedCount, view.DuplicatesCount, view.ErrorsCount, view.BuiltHandsCount));
			// 803 is in the folder but was not picked, so it is never stored.
			Assert.Equal(0L, Count("SELECT count(*) FROM handhistory WHERE gamenumber = 230000000803"));
			Directory.Delete(folder, true);
		}

		// The file that holds no hand and a hand cut off before its summary are reported as errors; the good hands beside the
		// cut one are still read (left out as played before the lower bound: the other tests count the stored hands).
		[Fact]
		public void AGarbageFileAndACutOffHandAreErrors()
		{
			var folder = NewFolder();
			string Hand(int n) => File.ReadAllText(Data("Parse/StarsCash.txt")).Replace("#230000000001", "#23000000081" + n);
			File.WriteAllText(Path.Combine(folder, "Garbage.txt"), "\u0001\u0007 garbage\r\nnot a hand");
			// The cut hand keeps only the text before its "*** SUMMARY" marker; the ordinal search
			// ignores culture.
			File.WriteAllText(Path.Combine(folder, "Cut.txt"), Hand(2) + "\r\n\r\n\r\n" + Hand(1).Substring(0, Hand(1).IndexOf("*** SUMMARY", StringComparison.Ordinal))
				+ "\r\n\r\n\r\n" + Hand(3) + "\r\n\r\n\r\n" + Hand(4));

			var observer = new LightImportFromHandsObserver();
			// With DateTime.MaxValue as the lower bound every good hand counts as outdated: 812,
			// 813 and 814 make 3. The cut 811 and the garbage file make 2 errors, and nothing is
			// stored.
			Assert.Equal(0, new ImportStateProvider().ImportFiles(new[] { folder }, observer, DateTime.MaxValue, CancellationToken.None));
			Assert.Equal((2, 3, 2, 0L), (observer.ErrorsCount, observer.OutdatedCount, observer.FilesProcessedCount,
				Count("SELECT count(*) FROM handhistory WHERE gamenumber BETWEEN 230000000811 AND 230000000814")));
			Directory.Delete(folder, true);
		}

		[Fact]
		public void IPokerGamesAreReadWholeAndLight()
		{
			// Whole parse of every game in the XML file, in file order.
			var hands = HandsFromFilesProvider.GetHandsFromFile(Data("Import/IPoker.xml")).ToList();

			Assert.Equal(new[] { 8000000001L, 8000000002L }, hands.Select(x => x.GameNumber));
			var hand = hands[1];
			Assert.Equal((Rooms.IPoker, Currencies.Euro, "Cabrera", "Hero", 0.25, 0.5, "7c8d2sJh3c"),
				(hand.Room, hand.Currency, hand.TableName, hand.Heroname, hand.SBAmount, hand.BBAmount, hand.Board));
			// Compared to 6 decimal places.
			Assert.Equal(2.0, hand.FindPlayer("Smally").AmountWonInHand, 6);

			// Light parse of the raw text of the last game, which only flags each player's preflop
			// actions and chances.
			var light = ParseLightHelper.ParseLightOrCatch(HandsFromFilesProvider.GetHhFromIpokerFile(Data("Import/IPoker.xml")).Last(), Rooms.IPoker);
			// Each name is followed by " noopp" without a VPIP chance and " -" when no flag is
			// set, then V, P, L and l for VPIP, raise, limp and limp chance. Hero has only the
			// chance; Smally and Biggy limped.
			Assert.Equal("Hero -, Smally V L l, Biggy V L l", string.Join(", ", light.PlayersParseData.Select(x => x.Nickname +
				(x.HadVpipOpp ? "" : " noopp") + (x.DidVpip || x.DidPfr || x.DidLimp || x.HadLimpOpp ? "" : " -") +
				(x.DidVpip ? " V" : "") + (x.DidPfr ? " P" : "") + (x.DidLimp ? " L" : "") + (x.HadLimpOpp ? " l" : ""))));
		}

		[Fact]
		public void AutoImportStoresEachHandOnceItIsComplete()
		{
			var folder = NewFolder();
			var file = Path.Combine(folder, "Aludra.txt");
			string Hand(int n) => File.ReadAllText(Data("Parse/StarsCash.txt")).Replace("#230000000001", "#23000000090" + n);
			// The worker reads the configured hand history folders, so the temp folder is added
			// here and removed in finally so the config keeps no stale path.
			ConfigHeronames.I.HandHistoryFolders.Add(new FolderModel { Path = folder });
			var worker = new AutoImportWorker();
			try
			{
				// The trailing blank line marks the hand as complete, so the first call stores it.
				File.WriteAllText(file, Hand(1) + "\r\n\r\n");
				Assert.Equal(1, worker.ImportNewHands());
				// Without a blank line after it, a hand waits until the file stops growing.
				File.AppendAllText(file, Hand(2));
				// First call: the file has grown, so hand 902 waits. Second call: the file is
				// unchanged, so 902 is stored. Third call: nothing is new.
				Assert.Equal((0, 1, 0), (worker.ImportNewHands(), worker.ImportNewHands(), worker.ImportNewHands()));
				File.AppendAllText(file, "\r\n\r\n" + Hand(3) + "\r\n\r\n");
				Assert.Equal(1, worker.ImportNewHands());
				// A hand cut off before its summary is an error; the hand after it is stored.
				File.AppendAllText(file, Hand(4).Substring(0, Hand(4).IndexOf("*** SUMMARY", StringComparison.Ordinal)) + "\r\n\r\n" + Hand(5) + "\r\n\r\n");
				// The cut hand 904 is an error and 905 is stored, so the call returns 1.
				Assert.Equal(1, worker.ImportNewHands());
				// Four of 901 to 905 are stored; only the cut 904 is missing.
				Assert.Equal(4L, Count("SELECT count(*) FROM handhistory WHERE gamenumber BETWEEN 230000000901 AND 230000000905"));
			}
			finally
			{
				ConfigHeronames.I.HandHistoryFolders.RemoveAll(x => x.Path == folder);
				Directory.Delete(folder, true);
			}
		}
	}
}
