using System.Threading.Tasks;
using ClientServerCommon;
using Common;
using VendorServer;
using Xunit;

namespace CalsaLia.Tests
{
    /// <summary>The program's main window view model (003) against the vendor server stand-in.</summary>
    [Collection("Database")] // shares Workflow's EncryptedMessageSender with LoaderTests and StatsTests
    public class AppTests
    {
        [Fact]
        public async Task NewsFeed_LoadAsync_ShowsTheServersNews()
        {
            var registered = Workflow.Get<EncryptedMessageSender>();
            using (var server = new Server(0))
            {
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
    }
}
