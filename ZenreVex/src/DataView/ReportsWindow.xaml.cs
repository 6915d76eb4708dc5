using System.Windows;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The Reports window; one at a time.
    /// </summary>
    public partial class ReportsWindow : Window
    {
        private static ReportsWindow instance;

        public ReportsWindow()
        {
            InitializeComponent();
            var model = new ReportsWindowViewModel();
            DataContext = model;
            // Cleared on close so that the next ShowWindow builds a new window; WPF cannot show a
            // closed window again.
            Closed += (s, e) => instance = null;
            model.SelectLastPlayer();
        }

        /// <summary>Opens the Reports window, or brings the open one to the front.</summary>
        public static void ShowWindow()
        {
            if (instance == null)
            {
                instance = new ReportsWindow();
                instance.Show();
            }

            // Runs for a new window and an open one alike, bringing either to the front.
            instance.Activate();
        }

        private void OnWinGraphsClick(object sender, RoutedEventArgs e)
        {
            // Does nothing when no tournament report is selected or it has no data.
            var psd = ((ReportsWindowViewModel)DataContext).SelectedTournamentReport?.Psd;
            if (psd == null)
                return;
            // Each click opens another graphs window. Owned by this one, it closes with it.
            new Window { Title = "Tournaments win graphs", Owner = this, Width = 900, Height = 650, Content = new TournamentsWinGraphsByPeriod(psd) }.Show();
        }
    }
}
