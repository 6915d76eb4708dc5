using System.Threading.Tasks;
using ZenreVex.Common;

namespace ZenreVex.Replayer
{
    /// <summary>Opens the replayer window; ReplayerModule registers it.</summary>
    public interface IReplayerService
    {
        void ShowReplayer();
    }

    public class ReplayerService : IReplayerService
    {
        public const int HandsInList = 1000;

        /// <summary>The replayer over the newest stored hands, the first portion loaded.</summary>
        public void ShowReplayer()
        {
            var viewModel = new ReplayerWindowViewModel(ReplayerWindowViewModel.GetLastHandIds(HandsInList));
            new ReplayerWindow(viewModel).Show();
            viewModel.LoadAsync().ContinueWith(t => LogSessions.Replayer.LogException("in ReplayerService.ShowReplayer", t.Exception), TaskContinuationOptions.OnlyOnFaulted);
            LogSessions.Replayer.LogMessage("Replayer window opened");
        }
    }
}
