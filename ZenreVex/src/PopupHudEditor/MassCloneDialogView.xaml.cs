using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The mass-clone choices; its data context is a MassCloneDialogViewModel.
    /// </summary>
    public partial class MassCloneDialogView : UserControl
    {
        public MassCloneDialogView()
        {
            InitializeComponent();
        }
    }
}
