/*
 * Code-behind for a WPF user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
	public partial class FiltersListView : UserControl
	{
		public FiltersListView()
		{
			InitializeComponent();
		}
	}
}
