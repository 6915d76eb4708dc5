/*
 * Keeps the grid's first star-sized column fitted to its contents: once bound data arrives, every
 * later add or remove in the collection collapses that column and then restores its star width.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections.ObjectModel;
using Common;

namespace ZenreVex.DataView
{
	public partial class HandsDataGrid
	{
		private void HandsDataGridTargetUpdated(object sender, DataTransferEventArgs e)
		{
			if (RootDataGrid.ItemsSource == null) return;
			// The subscription is made only when the binding delivers a non-null source; a null
			// source leaves the grid without a collection-change listener.
			RootDataGrid.ItemsSource.Cast<ObservableCollection<HandInTabsData>>().CollectionChanged += this.HandsDataGridCollectionChanged;
		}

		private void HandsDataGridCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Setting width 0 and forcing a layout pass before restoring one star makes the grid
			// re-measure the column against the new rows.
			this.RootDataGrid.Columns[0].Width = 0;
			this.RootDataGrid.UpdateLayout();
			this.RootDataGrid.Columns[0].Width = new DataGridLength(1, DataGridLengthUnitType.Star);
		}

	}
}
