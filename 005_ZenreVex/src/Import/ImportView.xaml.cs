using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Import
{
    public partial class ImportView : UserControl
    {
        public ImportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Button sits outside the Menu, so it toggles the menu item's drop-down itself.
        /// </summary>
        private void OnNotFirstImportButtonClick(object sender, RoutedEventArgs e)
        {
            // Flipping rather than setting true lets a second click close the open drop-down.
            ImportMenuItem.IsSubmenuOpen = !ImportMenuItem.IsSubmenuOpen;
        }
    }
}
