using System.Threading.Tasks;
using ClientServerCommon;
using Common;
using VendorServer;
using Xunit;
using ZenreVex;

namespace CalsaLia.Tests
{
    /// <summary>The program's main window view model (003) against the vendor server stand-in.</summary>
    [Collection("Database")] // shares Workflow's EncryptedMessageSender with LoaderTests and StatsTests
    public class AppTests
    {
        [Fact]
        public async Task NewsFeed_LoadAsync_ShowsTheServersNews()
        {
            // Kept so finally can restore it, since the registration is shared with the other
            // tests of the collection.
            var registered = Workflow.Get<EncryptedMessageSender>();
            using (var server = new Server(0))
            {
                // Port 0 takes any free port, and Port gives the real one only once the listener
                // has started.
                server.Start();
                Workflow.RegisterInstance(new EncryptedMessageSender("127.0.0.1:" + server.Port));
                try
                {
                    var viewModel = new MainWindowViewModel();
                    await viewModel.NewsFeed.LoadAsync();
                    Assert.Equal("Local vendor server", Assert.Single(viewModel.NewsFeed.Items).Title);
                }
                finally
                {
                    Workflow.RegisterInstance(registered);
                }
            }
        }

        [Fact]
        public async Task MainWindow_ShowsTheStandInsNoTrialOrSubscriptionAndOnlyANewerVersion()
        {
            using (var server = new Server(0))
            {
                server.Start();
                var sender = new EncryptedMessageSender("127.0.0.1:" + server.Port);
                // The key request opens the session. Without it the trial request gets
                // UnknownSessionAnswer.
                await sender.RequestKeyUntilConnectedAsync(null);
                LicenseProvider.TrialInfoAnswer = await sender.RequestUntilConnectedAsync(new TrialInfoRequest(), null);
                // The trial info comes encrypted with the session key, so the view model needs
                // this decryptor.
                LicenseProvider.Decryptor = sender.Decryptor;
                VersionProvider.VersionInfo = await sender.RequestUntilConnectedAsync(new VersionInfoRequest { CurrentClientVersion = VersionProvider.VersionString.ToString() }, null);
                try
                {
                    var viewModel = new MainWindowViewModel();
                    Assert.Equal(("No active trial or subscription", null), (viewModel.SubscriptionState, viewModel.NewVersion));
                    // NewVersion is read again after this change, without a new view model.
                    VersionProvider.VersionInfo.CurrentVersion = "99.0";
                    Assert.Equal("Version 99.0 is available.", viewModel.NewVersion);
                }
                finally
                {
                    // The providers are static; if left set, they would carry this server's
                    // answers into later tests.
                    LicenseProvider.TrialInfoAnswer = null;
                    LicenseProvider.Decryptor = null;
                    VersionProvider.VersionInfo = null;
                }
            }
        }
    }
}
