using System.Windows;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The reports' players filter dialog (DataContext: a ReportsPlayerDialogViewModel); Apply closes it.
    /// </summary>
    public partial class ReportsPlayersDialog : Window
    {
        public ReportsPlayersDialog(ReportsPlayerDialogViewModel model)
        {
            InitializeComponent();
            DataContext = model;
        }

        private void OnApplyClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
