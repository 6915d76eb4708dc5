using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Interaction logic for ReplayerNavigationView.xaml
    /// </summary>
    public partial class ReplayerNavigationView : UserControl
    {
    }
}
