/*
 * Lets the user pick hand-history files or a folder and passes the chosen paths to the view
 * model's ImportAsync. Both import handlers cast DataContext to ImportViewModel, so any other
 * DataContext makes them throw.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace ZenreVex.Import
{
    public partial class ImportView : UserControl
    {
        public ImportView()
        {
            InitializeComponent();
        }

        private void OnNotFirstImportButtonClick(object sender, RoutedEventArgs e)
        {
            // Flips the current state, so the same button both opens and closes the submenu.
            ImportMenuItem.IsSubmenuOpen = !ImportMenuItem.IsSubmenuOpen;
        }

        private async void OnImportFilesClick(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Multiselect = true, Filter = "Hand histories (*.txt, *.xml)|*.txt;*.xml" };
            // ShowDialog returns a nullable bool, so cancelling or a null result skips the import.
            if (dialog.ShowDialog() == true)
                await ((ImportViewModel)DataContext).ImportAsync(dialog.FileNames);
        }

        private async void OnImportFolderClick(object sender, RoutedEventArgs e)
        {
            string folder = null;
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog())
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    folder = dialog.SelectedPath;
            // folder stays null on cancel; the import starts only after the dialog has been
            // disposed.
            if (folder != null)
                await ((ImportViewModel)DataContext).ImportAsync(new[] { folder });
        }
    }
}
