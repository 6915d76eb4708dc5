/*
 * Holds a tab's name and a flag for whether its header is being edited, both raising change
 * notifications for binding.
 */
using Common;
using System.Windows.Input;

namespace ZenreVex.PopupHudEditor
{
	public class TestTabViewModel : ObservableObject
	{
		private string tabName;
		public string TabName
		{
			get { return tabName; }
			set
			{
				tabName = value;

				RaisePropertyChanged("TabName");
			}
		}

		private bool isHeaderInEditMode;
		public bool IsHeaderInEditMode
		{
			get { return isHeaderInEditMode; }
			set
			{
				isHeaderInEditMode = value;

				RaisePropertyChanged("IsHeaderInEditMode");
			}
		}

		#region commands

		private ICommand renameCommand;
		public ICommand RenameCommand
		{
			get { return renameCommand; }
			set { renameCommand = value; }
		}

		#endregion

		/// <summary>
		/// Returns the name as-is, so an unnamed tab yields null.
		/// </summary>
		public override string ToString()
		{
			return TabName;
		}

		/// <summary>
		/// Only switches the header into edit mode; the name itself changes through TabName.
		/// </summary>
		private void RenameTab()
		{
			IsHeaderInEditMode = true;
		}
	}
}
