using System.Windows.Input;
using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The menu of a data window: its own title and the commands that open the other data windows.
    /// </summary>
    public class NavigationMenuViewModel
    {
        public NavigationMenuViewModel(string title)
        {
            Title = title;
        }

        public string Title { get; }

        public ICommand OpenReportsCommand => new RelayCommand(ReportsWindow.ShowWindow);

        public ICommand OpenSessionsCommand => new RelayCommand(SessionsWindow.ShowWindow);
    }
}
