using System;
using Common;
using Xunit;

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
}
