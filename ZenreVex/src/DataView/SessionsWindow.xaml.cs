using System.Windows;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The Sessions window; one at a time.
    /// </summary>
    public partial class SessionsWindow : Window
    {
        private static SessionsWindow instance;

        public SessionsWindow()
        {
            InitializeComponent();
            var model = new SessionsWindowViewModel();
            DataContext = model;
            Closed += (s, e) =>
            {
                instance = null;
                model.Dispose();
            };
            model.SelectLastPlayer();
        }

        /// <summary>Opens the Sessions window, or brings the open one to the front.</summary>
        public static void ShowWindow()
        {
            if (instance == null)
            {
                instance = new SessionsWindow();
                instance.Show();
            }

            instance.Activate();
        }
    }
}
