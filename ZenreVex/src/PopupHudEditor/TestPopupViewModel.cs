/*
 * Holds an editable list of tabs, the selected tab and an orientation flag for binding, with
 * private handlers that add and remove tabs. Adding a tab selects it, and removing one moves the
 * selection to the first remaining tab.
 */
using Common;
using System.Linq;
using System.Collections.ObjectModel;

namespace ZenreVex.PopupHudEditor
{
	public class TestPopupViewModel : ObservableObject
	{
		private ObservableCollection<TestTabViewModel> tabs;
		public ObservableCollection<TestTabViewModel> Tabs
		{
			get { return tabs; }
			set
			{
				tabs = value;

				RaisePropertyChanged("Tabs");
			}
		}

		private TestTabViewModel selectedTab;
		public TestTabViewModel SelectedTab
		{
			get { return selectedTab; }
			set
			{
				selectedTab = value;

				RaisePropertyChanged("SelectedTab");
			}
		}

		private bool isVerticalOrientation;
		public bool IsVerticalOrientation
		{
			get
			{
				return isVerticalOrientation;
			}
			set
			{
				isVerticalOrientation = value;

				RaisePropertyChanged("IsVerticalOrientation");
			}
		}

		#region commands

		private System.Windows.Input.ICommand addNewTabCommand;
		public System.Windows.Input.ICommand AddNewTabCommand
		{
			get { return addNewTabCommand; }
			set { addNewTabCommand = value; }
		}

		private RelayCommand<TestTabViewModel> removeTabCommand;
		public RelayCommand<TestTabViewModel> RemoveTabCommand
		{
			get { return removeTabCommand; }
			set { removeTabCommand = value; }
		}
		

		/// <summary>
		/// Requires Tabs to be non-null; the new tab is appended at the end and becomes the
		/// selection.
		/// </summary>
		private void AddNewTab()
		{
			TestTabViewModel newVm = null;

			newVm = new TestTabViewModel { TabName = "new tab" };

			Tabs.Add(newVm);
			SelectedTab = newVm;
		}

		private void RemoveTab(TestTabViewModel tab)
		{
			// If the tab is not in the list, nothing is removed, but the selection still resets
			// below.
			Tabs.Remove(tab);

			// Falls back to the first tab, or to null once the list is empty.
			SelectedTab = Tabs.FirstOrDefault();
		}

		#endregion
	}
}
