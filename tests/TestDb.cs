using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using ClientServerCommon;
using Common;
using Xunit;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.Import.Deals.Hands;

// The tests share process-wide state (working directory, Directories.Root, Workflow, ConfigDbServer): run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalsaLia.Tests
{
    /// <summary>
    /// The PostgreSQL server that test.sh started, as a custom server in the program's own terms.
    /// </summary>
    public static class TestDb
    {
        public static ServerConnection Server => new ServerConnection
        {
            Host = Environment.GetEnvironmentVariable("PGHOST") ?? "127.0.0.1",
            Port = int.Parse(Environment.GetEnvironmentVariable("PGPORT") ?? "5432"),
            User = Environment.GetEnvironmentVariable("PGUSER") ?? "calsalia",
            Password = Environment.GetEnvironmentVariable("PGPASSWORD") ?? "calsalia"
        };

        /// <summary>A hand history of tests/Data/Parse.</summary>
        public static string HandFile(string name, [CallerFilePath] string source = "") => Path.Combine(Path.GetDirectoryName(source), "Data", "Parse", name + ".txt");

        /// <summary>What the import and the stats building fetch from Workflow besides the filters (DatabaseModule's part in the program).</summary>
        public static void RegisterStatsServices(IEncryptedMessageSender sender, PsdCache psdCache, TournamentInfoRepository tournaments)
        {
            Workflow.RegisterInstance(psdCache);
            Workflow.RegisterInstance(new AliasPsdCache(psdCache));
            Workflow.RegisterInstance(new PlayersBaseStatsRepository());
            Workflow.RegisterInstance(tournaments);
            Workflow.RegisterInstance(new ProcessedSummariesProvider());
            Workflow.RegisterInstance<IUnbuiltHandsProvider>(new UnbuiltHandsProvider());
            Workflow.RegisterInstance(sender);
            Workflow.RegisterInstance(new CheckDuplicates());
            Workflow.RegisterInstance(new GamenumbersDatabaseProvider());
            Workflow.RegisterInstance(new UnbuiltTournamentSummariesProvider());
        }

        /// <summary>Imports the files that fill writes into a new folder, as the manual import does; the count of files imported.</summary>
        public static int ImportFolder(Action<string> fill)
        {
            var folder = Path.Combine(Path.GetTempPath(), "calsalia_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                fill(folder);
                return new ImportStateProvider().ImportFiles(new[] { folder }, new LightImportFromHandsObserver(), DateTime.MinValue, CancellationToken.None);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>Copies these hand histories of tests/Data/Parse into the folder.</summary>
        public static void CopyHands(string folder, params string[] names)
        {
            foreach (var name in names)
                File.Copy(HandFile(name), Path.Combine(folder, name + ".txt"));
        }

        /// <summary>Builds the statistics of the unbuilt hands with the BuildStats worker, as the program does after an import.</summary>
        public static BuildStatsWorkerObserversController BuildStats()
        {
            var controller = new BuildStatsWorkerObserversController();
            var done = new ManualResetEventSlim();
            controller.Completed += done.Set;
            BuildStatsWorker.BuildUnbuiltHands(controller.CreateObserver(), 2);
            Assert.True(done.Wait(TimeSpan.FromSeconds(60)));
            return controller;
        }
    }

    /// <summary>
    /// A test class's own database, built as the program builds it; Use() sets it as the custom
    /// server; dropped at the end.
    /// </summary>
    public abstract class TestDatabase : IDisposable
    {
        private readonly string name;

        protected TestDatabase(string name)
        {
            this.name = name;
            PgDatabaseHelper.DropDatabase(TestDb.Server, name);
            DatabaseLoader.CreateDatabaseIfNotExists(name, TestDb.Server, null).Wait();
        }

        public virtual void Use()
        {
            ConnectionProvider.IConnectionProvider = ConfigDbServer.I.SetCustomServer(TestDb.Server, name);
        }

        public void Dispose() => PgDatabaseHelper.DropDatabase(TestDb.Server, name);
    }
}
