using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ClientServerCommon;
using Common;
using ZenreVex.Common;

namespace CalsaLia
{
    /// <summary>The vendor's news in the main window, newest first.</summary>
    public class NewsFeedViewModel
    {
        public ObservableCollection<NewsItem> Items { get; } = new ObservableCollection<NewsItem>();

        /// <summary>
        /// Fetches the news (waiting while the server is out of reach). The feed is not needed to work: a failure is
        /// logged and leaves it as it was.
        /// </summary>
        public async Task LoadAsync()
        {
            try
            {
                NewsAnswer answer = await Workflow.Get<EncryptedMessageSender>().RequestUntilConnectedAsync(new NewsRequest(), null);
                Items.Clear();
                foreach (NewsItem item in answer.Items)
                    Items.Add(item);
            }
            catch (Exception ex)
            {
                LogSessions.Main.LogException("Loading the news feed failed", ex);
            }
        }
    }
}
