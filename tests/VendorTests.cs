using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using ClientServerCommon;
using Common;
using VendorServer;
using Xunit;
using ZenreVex;

namespace CalsaLia.Tests
{
    /// <summary>The vendor-server client (EncryptedMessageSender) against the stand-in server of stubs/VendorServer.</summary>
    public class VendorTests
    {
        private class Observer : ILoadStatusObserver
        {
            public readonly List<string> Events = new List<string>();
            /// <summary>
            /// Locked because the sender may report from another thread while the test reads the
            /// list.
            /// </summary>
            public void OnStatusChanged(string status) { lock (Events) Events.Add(status); }
            public void OnConnectionLost() { lock (Events) Events.Add("lost"); }
            public void OnReconnected() { lock (Events) Events.Add("reconnected"); }
        }

        private static int FreePort()
        {
            // Port 0 lets the OS pick a port. The listener is stopped at once, so nothing is
            // listening there when the test starts.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public async Task LoaderSequence_KeyVersionTrialLicence_GrantsNothing()
        {
            // Port 0: the server takes a free port, read back through server.Port.
            using (var server = new Server(0))
            {
                server.Start();
                var sender = new EncryptedMessageSender("127.0.0.1:" + server.Port);
                var observer = new Observer();
                // The key request comes first; the requests after it go over the session it opens.
                await sender.RequestKeyUntilConnectedAsync(observer);

                VersionInfo version = await sender.RequestUntilConnectedAsync(new VersionInfoRequest { CurrentClientVersion = "3.2.1.208" }, observer);
                Assert.False(version.IsUnsupported);
                // Either no update is required, or the required version is the client's own.
                Assert.False(version.IsRequired && version.CurrentVersion != "3.2.1.208");
                Assert.NotNull(version.PurchaseUrlEn);

                TrialInfoAnswer trial = await sender.RequestUntilConnectedAsync(new TrialInfoRequest(), observer);
                LicenseInfoAnswer licence = await sender.RequestUntilConnectedAsync(new LicenseInfoRequest(), observer);
                PokerMasterLicenseAnswer pokerMaster = await sender.RequestUntilConnectedAsync(new PokerMasterLicenseRequest(), observer);
                // No status events means every request succeeded at the first try.
                Assert.Empty(observer.Events);

                // LicenseProvider is static. It is set for the checks and cleared in finally.
                LicenseProvider.TrialInfoAnswer = trial;
                LicenseProvider.LicenseInfoAnswer = licence;
                LicenseProvider.Decryptor = sender.Decryptor;
                try
                {
                    Assert.False(LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive);
                    Assert.Null(LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor));
                    Assert.Null(pokerMaster.TrialInfo(sender.Decryptor));
                    Assert.Null(pokerMaster.PokerMasterSubscriptionInfo(sender.Decryptor));
                }
                finally
                {
                    LicenseProvider.TrialInfoAnswer = null;
                    LicenseProvider.LicenseInfoAnswer = null;
                    LicenseProvider.Decryptor = null;
                }
            }
        }

        [Fact]
        public async Task KeyRequest_ServerNotUpYet_WaitsRetriesAndReportsReconnection()
        {
            int port = FreePort();
            var sender = new EncryptedMessageSender("127.0.0.1:" + port);
            var observer = new Observer();
            Task key = sender.RequestKeyUntilConnectedAsync(observer);
            // Waits up to 30 s (300 × 100 ms) for the first event, the lost connection, while the
            // key request stays pending.
            for (int i = 0; i < 300 && observer.Events.Count == 0; i++)
                await Task.Delay(100);
            Assert.False(key.IsCompleted);

            // The server starts on the very port the sender has been retrying.
            using (var server = new Server(port))
            {
                server.Start();
                // The 30 s delay bounds the wait; the key task must finish first.
                Assert.Same(key, await Task.WhenAny(key, Task.Delay(30000)));
                await key;
                // Exactly one lost report and one reconnected report, however many retries were
                // made.
                Assert.Equal(new[] { "lost", "reconnected" }, observer.Events);
                Assert.NotNull((await sender.RequestUntilConnectedAsync(new TrialInfoRequest(), observer)).TrialInfo(sender.Decryptor));
            }
        }

        [Fact]
        public async Task Request_ServerRestartedAndLostSession_OpensNewSession()
        {
            var first = new Server(0);
            first.Start();
            int port = first.Port;
            var sender = new EncryptedMessageSender("127.0.0.1:" + port);
            await sender.RequestKeyUntilConnectedAsync(null);
            Decryptor old = sender.Decryptor;
            // The first server goes away with its session. The next request has to open a new one
            // on the second server.
            first.Dispose();

            using (var second = new Server(port))
            {
                second.Start();
                TrialInfoAnswer trial = await sender.RequestUntilConnectedAsync(new TrialInfoRequest(), null);
                // The new session brings a new Decryptor.
                Assert.NotSame(old, sender.Decryptor);
                Assert.False(trial.TrialInfo(sender.Decryptor).IsActive);
            }
        }
    }
}
