using System.Windows;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    /// <summary>Ways a popup window gets pinned (a pinned popup stays when the popups around it close).</summary>
    public static class PopupWindowPinExtensions
    {
        public static T ToPinOnRightClick<T>(this T wnd, bool value = true) where T : Window
        {
            if (value)
                WindowAttachedProperties.OnClick(wnd, MouseButton.Right, () => Pin(wnd));
            return wnd;
        }

        /// <summary>
        /// A left click pins an unpinned window and is handled there, so a close-on-click added
        /// later closes the window only on the next click.
        /// </summary>
        public static T ToPinOnMouseClick<T>(this T wnd, bool value = true) where T : Window
        {
            if (value)
                WindowAttachedProperties.OnClick(wnd, MouseButton.Left, () => Pin(wnd));
            return wnd;
        }

        public static T SetPinOnLeftClick<T>(this T wnd) where T : Window => wnd.ToPinOnMouseClick();

        /// <summary>Dragging the window pins it.</summary>
        public static T ToPinOnMoved<T>(this T wnd, bool value = true) where T : Window
        {
            if (value)
                MovingHelper.AddMovedHandler(wnd, (s, e) => PinableWindowHelper.PinIfPinable(wnd));
            return wnd;
        }

        /// <returns>true when the window was pinned now</returns>
        private static bool Pin(Window wnd)
        {
            if (PinableWindowHelper.GetIsPinned(wnd))
                return false;
            PinableWindowHelper.PinIfPinable(wnd);
            return PinableWindowHelper.GetIsPinned(wnd);
        }
    }
}
