using System.Windows;

namespace ZenreVex.Common
{
	/// <summary>
	/// A pinned window stays open when the popups around it are closed. Only borderless popup windows
	/// (WindowStyle None) can be pinned; ordinary dialogs cannot.
	/// </summary>
	public static class PinableWindowHelper
	{
		public static readonly DependencyProperty IsPinnedProperty = DependencyProperty.RegisterAttached(
			"IsPinned", typeof(bool), typeof(PinableWindowHelper), new PropertyMetadata(false));

		public static bool GetIsPinned(Window window) => (bool)window.GetValue(IsPinnedProperty);

		public static void SetIsPinned(Window window, bool value) => window.SetValue(IsPinnedProperty, value);

		public static void PinIfPinable(Window window)
		{
			if (window != null && window.WindowStyle == WindowStyle.None)
				SetIsPinned(window, true);
		}

		public static void CloseIfNotPinned(Window window)
		{
			if (!GetIsPinned(window))
				window.Close();
		}
	}
}
