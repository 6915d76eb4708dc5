using System.Windows;

namespace ZenreVex
{
	/// <summary>
	/// Dialog helpers. The result is kept on the window in an attached property, since
	/// Window.DialogResult closes the window when set and cannot be set on a window that was not
	/// shown with ShowDialog.
	/// </summary>
	public partial class DialogService
	{
		public static readonly DependencyProperty DialogResultProperty =
			DependencyProperty.RegisterAttached("DialogResult", typeof(bool?), typeof(DialogService));

		public static void SetDialogResult(Window window, bool? value)
		{
			window.SetValue(DialogResultProperty, value);
		}

		public static bool? GetDialogResult(Window window)
		{
			return (bool?)window.GetValue(DialogResultProperty);
		}
	}
}
