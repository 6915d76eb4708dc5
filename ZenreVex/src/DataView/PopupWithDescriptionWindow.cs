using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
	/// <summary>
	/// A popup window with its content above the description of what it shows (none when the
	/// description is null).
	/// </summary>
	public class PopupWithDescriptionWindow : PopupWindow
	{
		public PopupWithDescriptionWindow(FrameworkElement content, FrameworkElement description)
		{
			var panel = new StackPanel();
			panel.Children.Add(content);
			if (description != null)
			{
				description.Margin = new Thickness(8, 4, 8, 8);
				panel.Children.Add(description);
			}
			Content = panel;
		}
	}
}
