using System.Windows;
using System.Windows.Controls.Primitives;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Builds popup windows from logical trees: the main popup of a player, and the element tree
	/// under an already built popup root.
	/// </summary>
	public static class ManualPopupHelper
	{
		/// <summary>
		/// Builds the elements of the root's children (the popup node among them) inside the root's
		/// element, which the caller built and linked to the root.
		/// </summary>
		public static void InitializePopup(FrameworkElement rootView, FrameworkElementLogical rootLogical, PopupViewLogical popupLogical)
		{
			foreach (var child in rootLogical.Children)
				rootLogical.AddChild(rootView, ManualTreeHelper.BuildVisualTree(rootLogical, child));
		}

		/// <summary>
		/// Opens the main popup of the player in a popup window, marked as the main popup of the
		/// player's key, on the page with the given index.
		/// </summary>
		public static Window OpenMainPopup(StatisticsViewData data, StatisticsViewContext context, PopupProfile popupProfile, int pageIndex)
		{
			var windowLogical = new PopupWindowLogical();
			var mainPopupLogical = new MainPopupLogical(data, context, popupProfile);
			windowLogical.AddLogicalChild(mainPopupLogical);
			var window = (Window)ManualTreeHelper.BuildVisualTree(null, windowLogical);
			if (mainPopupLogical.RootView is Selector selector && pageIndex >= 0 && pageIndex < selector.Items.Count)
				selector.SelectedIndex = pageIndex;
			PopupHelper.SetIsMainPopup(window, true);
			PopupHelper.SetPlayerAliasKey(window, data.PlayerAliasKey);
			SaveNotesInWindowHelper.SetEnabled(window, true);
			SaveNotesInWindowHelper.SetInstance(window, new SaveNotesInWindowHelper(window));
			SaveNotesInWindowHelper.SetPlayer(window, data.PlayerAliasKey);
			window.Show();
			return window;
		}
	}
}
