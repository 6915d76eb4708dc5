using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for HandsContainerView.xaml
    /// </summary>
    public partial class HandsContainerView : UserControl
    {
        public HandsContainerView()
        {
            InitializeComponent();
        }
    }
}
