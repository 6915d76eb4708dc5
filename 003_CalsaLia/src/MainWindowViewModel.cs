namespace CalsaLia
{
    public class MainWindowViewModel
    {
        public NewsFeedViewModel NewsFeed { get; } = new NewsFeedViewModel();
    }
}
