using System;
using Common;
using Xunit;
using ZenreVex.Database;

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
