/*
 * Hosts popup content in a borderless, transparent window that sizes to its content, can be
 * dragged with either mouse button, is kept on a monitor and closes on a left or right click.
 * AddChild puts the child inside a 20-unit margin so its shadow, a 15 blur plus 4 depth, fits
 * inside the transparent window.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Common;

namespace ZenreVex.DataView
{
	public class PopupWindowLogical : FrameworkElementLogical
	{
		public bool PinOnMoved = false;

		public override FrameworkElement GetRootView()
		{
			var wnd = new Window
			{
				AllowsTransparency = true,
				WindowStyle = WindowStyle.None,
				Background = Brushes.Transparent,
				SizeToContent = SizeToContent.WidthAndHeight,
				SnapsToDevicePixels = true
			};

			MovingHelper.SetEnabled(wnd, true);

			MovingHelper.SetMoveByLeftMouse(wnd, true);
			MovingHelper.SetContainerType(wnd, MovingHelper.ContainerTypes.SizeableDialog);

			WindowPositionHelper.SetAdjustPositionToFitMonitor(wnd, true);

			// PinOnMoved must be set before this runs, because the pinning handler is only
			// attached here.
			if (PinOnMoved)
				MovingHelper.AddMovedHandler(wnd, (sender, args) => ZenreVex.Common.PinableWindowHelper.SetIsPinned(wnd, true));

			MovingHelper.ToMoveByRightMouse(wnd, true);

			WindowAttachedProperties.ToCloseOnRightClick(wnd, true);
			WindowAttachedProperties.ToCloseOnLeftClick(wnd, true);

			return wnd;
		}
		
		public override void AddChild(FrameworkElement rootView, FrameworkElement child)
		{
			child.Margin = new Thickness(20);
			(rootView as Window).Content = child;
			child.VerticalAlignment = VerticalAlignment.Top;
			child.HorizontalAlignment = HorizontalAlignment.Left;
			child.Effect =
				new DropShadowEffect
				{
					Color = (Color) ColorConverter.ConvertFromString("#7F000000"),
					Direction = 270,
					BlurRadius = 15,
					ShadowDepth = 4
				};
		}
	}
}
