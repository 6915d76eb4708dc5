using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    public partial class SearchInListDialogView : UserControl
    {
        /// <summary>
        /// The code-behind only builds the XAML; the searching is in the view model.
        /// </summary>
        public SearchInListDialogView()
        {
            InitializeComponent();
        }
    }
}
