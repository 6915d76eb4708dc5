using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// A frame with OK and Cancel buttons (bound to OkCommand and CancelCommand of its data
    /// context) around the content set by the caller.
    /// </summary>
    public partial class OkCancelDialogView : ContentControl
    {
        public OkCancelDialogView()
        {
            InitializeComponent();
        }
    }
}
