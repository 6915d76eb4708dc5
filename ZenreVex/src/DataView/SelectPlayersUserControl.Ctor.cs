using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Search and choice of the player or alias (DataContext: a PlayerDialogViewModel).
    /// </summary>
    public partial class SelectPlayersUserControl : UserControl
    {
        public SelectPlayersUserControl()
        {
            InitializeComponent();
        }
    }
}
