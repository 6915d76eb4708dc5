using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Model;
using Border = System.Windows.Controls.Border;

namespace ZenreVex.DataView
{
	/// <summary>
	/// A node shown as a Border around its one child node; BorderOptions gives its edge.
	/// </summary>
	public class BorderLogical : FrameworkElementLogical
	{
		public BorderOptions BorderOptions;

		public string Background;

		public BorderLogical()
		{
		}

		public BorderLogical(FrameworkElementLogical child)
		{
			if (child != null)
				AddLogicalChild(child);
		}

		public override FrameworkElement GetRootView()
		{
			return UpdateView(new Border());
		}

		public override FrameworkElement UpdateRootView(FrameworkElement rootView)
		{
			return UpdateView((Border)rootView);
		}

		/// <summary>Sets the border's edge, background, margin and alignment from the node.</summary>
		public FrameworkElement UpdateView(Border border)
		{
			if (BorderOptions != null)
			{
				border.BorderBrush = (BorderOptions.Color ?? "Transparent").ToBrush();
				border.BorderThickness = new Thickness(BorderOptions.EdgeValue);
			}
			if (Background != null)
				border.Background = Background.ToBrush();
			return SetProperties(border);
		}
	}
}
