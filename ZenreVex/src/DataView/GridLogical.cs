using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
	/// <summary>
	/// A node shown as a Grid that holds the elements of its children, each placed by its own
	/// margin and alignment.
	/// </summary>
	public class GridLogical : FrameworkElementLogical
	{
		public override FrameworkElement GetRootView()
		{
			return SetProperties(new Grid());
		}

		public override FrameworkElement UpdateRootView(FrameworkElement rootView)
		{
			return SetProperties(rootView);
		}
	}
}
