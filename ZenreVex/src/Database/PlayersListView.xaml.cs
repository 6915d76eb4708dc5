/*
 * Code-behind that opens the main popup for a double-clicked row by passing the grid's selected
 * item to the view model's command; when nothing is selected, nothing happens.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Common;

namespace ZenreVex.Database
{
	/// <summary>
	/// Логика взаимодействия для PlayersListView.xaml
	/// </summary>
	public partial class PlayersListView : UserControl
	{
		private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			var selectedItem = (sender as DataGrid).SelectedItem;
			if (selectedItem != null)
			{
				DataContext.Cast<PlayersListViewModel>().OpenMainPopupCommand.Execute(selectedItem);
			}
		}
	}
}
