using System;
using System.IO;
using System.Linq;
using System.Net;
using Common;
using JalriVo;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;

namespace CalsaLia.Tests
{
    public class InfraTests
    {
        // Runs the body with no settings file of ConfigLogging, restoring the user's file afterwards.
        private static void WithoutLoggingFile(Action body)
        {
            string path = new ConfigLogging().Path;
            // A null backup means there was no file, so the finally block only deletes. An empty
            // file gives "" and is written back as empty.
            string backup = File.Exists(path) ? File.ReadAllText(path) : null;
            File.Delete(path);
            try
            {
                body();
            }
            finally
            {
                // Delete first, so whatever the body saved never survives, whether or not there
                // was a file to restore.
                File.Delete(path);
                if (backup != null)
                    File.WriteAllText(path, backup);
            }
        }

        [Fact]
        public void ConfigLoggingLoadsDefaultsWithoutAFileAndRoundTripsThroughSave()
        {
            WithoutLoggingFile(() =>
            {
                var fresh = new ConfigLogging();
                // With no file, Load returns the same instance, not a new one.
                Assert.Same(fresh, fresh.Load());

                // One instance saves and a fresh one loads, so the asserted values can only have
                // come through the file.
                new ConfigLogging { EnableDatabaseLogging = true, IsPokerMasterLoggingEnabled = true }.Save();
                ConfigLogging loaded = new ConfigLogging().Load();

                Assert.True(loaded.EnableDatabaseLogging && loaded.IsPokerMasterLoggingEnabled);
                Assert.False(loaded.EnableHudLogging || loaded.EnableAutoImportLogging);
                Assert.EndsWith("Logging.cg", loaded.Path);
            });
        }

        [Fact]
        public void LogSessionsFollowTheLoggingSettingsWhenTheyAreSaved()
        {
            WithoutLoggingFile(() =>
            {
                LogSessions.Enable();
                var packet = new PacketReceivedEventArgs
                {
                    Source = new IPEndPoint(IPAddress.Parse("10.0.0.2"), 9188),
                    Destination = new IPEndPoint(IPAddress.Parse("10.0.0.3"), 50000)
                };
                // The Guid keeps the session name unique, so no session made by another test is
                // picked up.
                SessionAdvanced table = LogSessions.GetSession("Table " + Guid.NewGuid());
                SessionAdvanced connection = LogSessions.GetPokerMasterSession(packet);

                // Going on and then off checks that each Save switches sessions both ways, not
                // just once.
                foreach (bool on in new[] { true, false })
                {
                    ConfigLogging.I.EnableHudLogging = on;
                    ConfigLogging.I.IsPokerMasterLoggingEnabled = on;
                    ConfigLogging.I.Save();

                    Assert.Equal(on, LogSessions.Hud.Active);
                    Assert.Equal(on, table.Active);
                    Assert.Equal(on, connection.Active);
                    // The same packet must keep returning the cached session even as its state
                    // changes.
                    Assert.Same(connection, LogSessions.GetPokerMasterSession(packet));
                }
            });
        }

        [Fact]
        public void LogExceptionUniqueLogsEachKeyOnce()
        {
            LogSessions.Enable();
            // Every test writes to the same logs.sil, so the Guid in the title is the only way to
            // pick out this test's lines.
            string title = "in InfraTests " + Guid.NewGuid();
            var ex = new InvalidOperationException("boom");

            LogSessions.Main.LogExceptionUnique(title, ex);
            LogSessions.Main.LogExceptionUnique(title, ex);
            LogSessions.Main.LogExceptionUnique(title, ex, "other key", Gurock.SmartInspect.Level.Warning);

            string[] lines = File.ReadAllLines(LogSessions.LogsDirectory + "\\logs.sil").Where(l => l.Contains(title)).ToArray();
            // The second call repeats the first call's key and is dropped. The third has its own
            // key, so it logs again even with the same title.
            Assert.Equal(2, lines.Length);
            Assert.Contains("\tError\t", lines[0]);
            Assert.Contains("\tWarning\t", lines[1]);
        }

        [Fact]
        public void WorkflowGetOrThrowFailsForAMissingService()
        {
            Assert.Null(Workflow.Get<InfraTests>());
            Assert.Throws<InvalidOperationException>(() => Workflow.GetOrThrow<InfraTests>());

            var service = new InfraTests();
            Workflow.RegisterInstance(service);
            Assert.Same(service, Workflow.GetOrThrow<InfraTests>());
        }
    }
}
