using System;
using System.IO;
using Common;
using Npgsql;
using NpgsqlTypes;
using Xunit;
using ZenreVex.Database;
using ZenreVex.Database.Queries;
using ZenreVex.Helpers.Database;

namespace CalsaLia.Tests
{
    /// <summary>
    /// A database built as the program builds it, set as the custom server; dropped at the end.
    /// </summary>
    public class BuiltTestDatabase : TestDatabase
    {
        public const string Name = "calsalia_test_db_main";

        public BuiltTestDatabase() : base(Name)
        {
        }
    }

    /// <summary>
    /// Classes in this collection run one at a time because they share the server, the databases
    /// and ConfigDbServer.
    /// </summary>
    [CollectionDefinition("Database")]
    public class DatabaseCollection
    {
    }

    [Collection("Database")]
    public class DbTests : IClassFixture<BuiltTestDatabase>
    {
        private class HandRow
        {
            public DateTime Date;
            public long GameNumber;
            public string Hh;
        }

        private class HandCopyIn : PgCopyIn<HandRow>
        {
            /// <summary>
            /// The writes in WriteIntoStream must follow this column order, each with the matching
            /// type.
            /// </summary>
            public HandCopyIn() : base("COPY handhistory (date_played, room_id, gamenumber, hh, last_import_nmb) FROM STDIN (FORMAT BINARY)")
            {
            }

            protected override void WriteIntoStream(HandRow hand, NpgsqlBinaryImporter writer)
            {
                writer.Write(hand.Date, NpgsqlDbType.Timestamp);
                // room_id 1 and last_import_nmb 7 are fixed so the read-back can check them.
                writer.Write((short)1, NpgsqlDbType.Smallint);
                writer.Write(hand.GameNumber, NpgsqlDbType.Bigint);
                writer.Write(hand.Hh, NpgsqlDbType.Text);
                writer.Write(7, NpgsqlDbType.Integer);
            }
        }

        // The database dialog as the user fills it in: the server of test.sh and a database it has not yet.
        private class ChosenDatabaseDialog : IDatabaseDialogService
        {
            /// <summary>
            /// Every argument is ignored; the answer is always the test server and ChosenDatabase.
            /// </summary>
            public DatabaseDialogResult ShowDialog(ServerConnection initialServerConnection, DatabaseTypes allowedDatabaseTypes, string initialDatabase,
                bool isStartupDialog, bool allowCreateDatabse, IDatabaseFilter iDatabaseFilter = null) =>
                new DatabaseDialogResult { ServerConnection = TestDb.Server, DatabaseName = ChosenDatabase };
        }

        private const string ChosenDatabase = "calsalia_test_db_chosen";

        public DbTests(BuiltTestDatabase database)
        {
            // xunit builds the class for every test, so each test starts with the fixture database
            // selected, even after another test switched servers.
            database.Use();
        }

        // Loader.LoadAsync's bundled-server steps on a database whose build stopped after CREATE DATABASE.
        [Fact]
        public void AHalfBuiltDatabaseIsDroppedAndRebuiltAndABuiltOneKept()
        {
            const string name = "calsalia_test_db_rebuild";
            ServerConnection server = TestDb.Server;
            // Drops anything a failed earlier run left behind.
            PgDatabaseHelper.DropDatabase(server, name);
            using (var connection = server.Open())
                connection.Execute(CreateDatabaseQueries.CreateDatabase(name));
            try
            {
                // Run 0 finds the database half-built, drops it and builds it. Run 1 finds it
                // built and must keep it, as the heroes row shows.
                for (int run = 0; run < 2; run++)
                {
                    bool halfBuilt = PgDatabaseHelper.DatabaseExists(name, server) && !DatabaseService.IsBuilt(server, name);
                    Assert.Equal(run == 0, halfBuilt);
                    if (halfBuilt)
                        PgDatabaseHelper.DropDatabase(server, name);
                    DatabaseLoader.CreateDatabaseIfNotExists(name, server, null).Wait();

                    Assert.True(DatabaseService.IsBuilt(server, name));
                    using (var connection = server.Open(name))
                    {
                        // A built database has 12 key_value rows and 10 public tables.
                        Assert.Equal(12L, connection.Scalar("SELECT count(*) FROM key_value"));
                        Assert.Equal(10L, connection.Scalar("SELECT count(*) FROM pg_tables WHERE schemaname = 'public'"));
                        if (run == 0)
                            connection.Execute("INSERT INTO heroes (nickname, room_id, heroid) VALUES (@p0, 1, 1)", "kept");
                        else
                            Assert.Equal("kept", connection.Scalar("SELECT nickname FROM heroes"));
                    }
                }
            }
            finally
            {
                PgDatabaseHelper.DropDatabase(server, name);
            }
            Assert.False(PgDatabaseHelper.DatabaseExists(name, server));
        }

        // Loader's database step: the configured server can't be reached, so the database dialog comes up; the
        // chosen server and database are saved as the custom server, and the new database is made as the bundled one is.
        [Fact]
        public void ADatabaseThatCantBeOpenedIsChosenInTheDialogSavedAndMade()
        {
            PgDatabaseHelper.DropDatabase(TestDb.Server, ChosenDatabase);
            // Port 1 cannot be reached, so the first load fails.
            ConfigDbServer.I.SetCustomServer(new ServerConnection { Host = "127.0.0.1", Port = 1, User = "calsalia" }, ChosenDatabase);
            DataTests.WithoutSettingsFiles(() =>
            {
                try
                {
                    Assert.False(DatabaseLoader.TryLoadAsync(null).Result);
                    // true is the start-up path, where the chosen database is also made; the
                    // settings path at 446 passes false.
                    Assert.True(DatabaseLoader.ChooseCustomServer(new ChosenDatabaseDialog(), true));
                    Assert.True(DatabaseLoader.TryLoadAsync(null).Result);

                    Assert.True(DatabaseService.IsBuilt(TestDb.Server, ChosenDatabase));
                    ConfigDbServer saved = new ConfigDbServer().Load();
                    // Only the port is compared, as the host may be written in another form.
                    Assert.Equal((true, TestDb.Server.Port, ChosenDatabase), (saved.IsUsingCustomServer, saved.CustomServerConnection.Port, saved.CustomServerDatabaseName));
                }
                finally
                {
                    PgDatabaseHelper.DropDatabase(TestDb.Server, ChosenDatabase);
                }
            }, new ConfigDbServer().Path);
        }

        // A database on the server that the program did not build (here postgres) can't be used: the start offers the dialog.
        [Fact]
        public void AnExistingDatabaseThatWasNotBuiltCountsAsOneThatCantBeOpened()
        {
            ConfigDbServer.I.SetCustomServer(TestDb.Server, "postgres");
            Assert.False(DatabaseLoader.TryLoadAsync(null).Result);
        }

        // From the settings the choice is saved for the next start; the running program keeps its database.
        [Fact]
        public void ADatabaseChosenInTheSettingsIsSavedForTheNextStart()
        {
            string running = ConfigDbServer.I.DatabaseName;
            DataTests.WithoutSettingsFiles(() =>
            {
                Assert.True(DatabaseLoader.ChooseCustomServer(new ChosenDatabaseDialog(), false));
                Assert.Equal((running, ChosenDatabase), (ConfigDbServer.I.DatabaseName, new ConfigDbServer().Load().CustomServerDatabaseName));
            }, new ConfigDbServer().Path);
        }

        [Fact]
        public void CopyInRowsAppearWhenDisposedAndReadBack()
        {
            var date = new DateTime(2019, 3, 4, 5, 6, 7);
            using (var connection = ConnectionProvider.Open())
            {
                connection.Execute("DELETE FROM handhistory");
                using (var copy = new HandCopyIn())
                {
                    // This game number does not fit in 32 bits, so it checks the bigint column.
                    // The text holds non-ASCII characters and a newline.
                    copy.Write(new HandRow { Date = date, GameNumber = 5000000000, Hh = "PokerStars Hand #1: Hold'em ‘Ñ’\nline 2" });
                    // An empty hand history must still be stored as a row.
                    copy.Write(new HandRow { Date = date.AddDays(1), GameNumber = 2, Hh = "" });
                    // Rows become visible only when the copy is disposed.
                    Assert.Equal(0L, connection.Scalar("SELECT count(*) FROM handhistory"));
                }

                // hh_id gives the insertion order.
                using (var command = connection.Command("SELECT date_played, room_id, gamenumber, hh, last_import_nmb FROM handhistory ORDER BY hh_id"))
                using (var reader = command.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal(date, reader.GetDateTime(0));
                    Assert.Equal((short)1, reader.GetInt16(1));
                    Assert.Equal(5000000000, reader.GetInt64(2));
                    Assert.Equal("PokerStars Hand #1: Hold'em ‘Ñ’\nline 2", reader.GetString(3));
                    Assert.Equal(7, reader.GetInt32(4));
                    Assert.True(reader.Read());
                    Assert.Equal(2, reader.GetInt64(2));
                    Assert.False(reader.Read());
                }
            }
        }

        // Loader's UpdateDatabase and DatabaseModule's first steps, as at every start.
        [Fact]
        public void UpdatesAtStartAreIdempotentAndRestoreMissingKeys()
        {
            // A built count of 5 must survive the updates, and the deleted hands-count key must be
            // restored as 0.
            DatabaseService.SetValue(DatabaseService.BuiltHandsCountKey, "5");
            using (var connection = ConnectionProvider.Open())
                connection.Execute("DELETE FROM key_value WHERE key = @p0", DatabaseService.HhCountKey);
            // Two runs show the start-up steps can repeat without harm.
            for (int run = 0; run < 2; run++)
            {
                DatabaseService.UpdateDatabase();
                UpdateDbHelper.Update();
                LargeObjectsTableHelper.CreateTableIfNotExists();
            }

            Assert.Equal(0, DatabaseService.GetHandsCount());
            Assert.Equal(5, DatabaseService.GetBuiltHandsCount());
            using (var connection = ConnectionProvider.Open())
            {
                Assert.Equal(12L, connection.Scalar("SELECT count(*) FROM key_value"));
                Assert.Equal("bytea", connection.Scalar("SELECT data_type FROM information_schema.columns WHERE table_name = 'player_pdi' AND column_name = @p0", "winnings_summary"));
            }
            Assert.StartsWith("PostgreSQL", PgDatabaseHelper.GetVersion());
        }

        [Fact]
        public void LargeObjectsSaveOverwritesAndLoadsBack()
        {
            LargeObjectsTableHelper.CreateTableIfNotExists();
            // A missing key gives null, not an empty array.
            Assert.Null(LargeObjectsTableHelper.Load("absent"));
            LargeObjectsTableHelper.Save("blob", new byte[] { 1, 2 });
            // A second save under the same key replaces the first, zero byte included.
            LargeObjectsTableHelper.Save("blob", new byte[] { 3, 0, 4 });
            Assert.Equal(new byte[] { 3, 0, 4 }, LargeObjectsTableHelper.Load("blob"));
        }

        // The way LightManualImportHelper.Deinit and BuildStatsHelper.SaveProgress use the key_value entries.
        [Fact]
        public void KeyValueCountersFlagsAndDates()
        {
            // With no stored dates the minimum reads as DateTime.MaxValue and the maximum as
            // DateTime.MinValue, so the first real date sets both.
            DatabaseService.SetValue(DatabaseService.MinDatePlayedKey, "");
            DatabaseService.SetValue(DatabaseService.MaxDatePlayedKey, "");
            // Counting from 0, the increments 3 and 4 give 7.
            DatabaseService.SetValue(DatabaseService.BuiltHandsCountKey, "0");
            Assert.Equal(DateTime.MaxValue, DatabaseService.MinDatePlayed);
            Assert.Equal(DateTime.MinValue, DatabaseService.MaxDatePlayed);

            var date = new DateTime(2020, 1, 2, 3, 4, 5);
            DatabaseService.MinDatePlayed = date;
            DatabaseService.MaxDatePlayed = date.AddHours(1);
            Assert.Equal(date, DatabaseService.MinDatePlayed);
            Assert.Equal(date.AddHours(1), DatabaseService.MaxDatePlayed);

            DatabaseService.IsHandHistoryConstistent = false;
            Assert.False(DatabaseService.IsHandHistoryConstistent);
            DatabaseService.IsHandHistoryConstistent = true;
            Assert.True(DatabaseService.IsHandHistoryConstistent);

            DatabaseService.IncrementValue(DatabaseService.BuiltHandsCountKey, 3);
            DatabaseService.IncrementValue(DatabaseService.BuiltHandsCountKey, 4);
            Assert.Equal(7, DatabaseService.GetBuiltHandsCount());
        }

        // ApplicationHelper stops the bundled server only when it runs: the running test cluster, no pid file, a stale pid.
        [Theory]
        [InlineData("running", true)]
        [InlineData("", false)]
        [InlineData("999999999\n", false)]
        public void IsServerActiveReadsThePostmasterPid(string pidFile, bool expected)
        {
            string directory;
            if (pidFile == "running")
            {
                using (var connection = TestDb.Server.Open())
                    directory = (string)connection.Scalar("SHOW data_directory");
            }
            else
            {
                directory = Path.Combine(Path.GetTempPath(), "calsalia_test_pgdata_" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(directory);
                // An empty value means no pid file at all.
                if (pidFile != "")
                    File.WriteAllText(Path.Combine(directory, "postmaster.pid"), pidFile);
            }

            Assert.Equal(expected, PgBundledServerHelper.IsServerActive(directory, null));
            // Only the temporary directories are deleted, never the live server's data directory.
            if (pidFile != "running")
                Directory.Delete(directory, true);
        }
    }
}
