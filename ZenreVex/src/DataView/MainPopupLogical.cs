/*
 * Builds the statistics popup view from Data and Context, and rebuilds it when a detected hand
 * includes the player named in Data, but only while auto-import is running.
 */
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
	public partial class MainPopupLogical : PopupViewLogical
	{
		public StatisticsViewData Data { get; set; }
		public StatisticsViewContext Context { get; set; }

		public override FrameworkElement GetRootView()
		{
			var rootView = new MainPopupView
			{
				DataContext = new MainPopupViewModel(Data, Context),
				Background = Popup.Background.ToBrush(),
				TabsPlacement = Popup.TabsPlacement,
				TabStripPlacement = Popup.TabsPlacement == PopupTabsPlacement.TopLeft ? Dock.Top :  
					Popup.TabsPlacement == PopupTabsPlacement.LeftTop ? Dock.Left : Dock.Bottom,
				IsContentSwitchAnimated = false
			};

			return rootView;
		}

		private void Session_HandDetected(Hand hand)
		{
			if (AutoImportWorker.IsStarted)
			{
				if (hand.Players.Any(x => x.Nickname == Data.Nickname))
				{
					// The rebuild touches the visual tree, so it runs through the dispatcher
					// helper.
					DispatcherHelper.Invoke(UpdatePopup);
				}
			}
		}

		private void UpdatePopup()
		{
			ManualTreeHelper.UpdateVisualTree(this, null);
		}
	}
}
