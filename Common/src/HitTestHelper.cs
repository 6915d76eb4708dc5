using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Common
{
    public static class HitTestHelper
    {
        /// <summary>
        /// The element of any visible application window under the cursor, or null when the cursor
        /// is over none of them. Windows opened later (popups) are tried first.
        /// </summary>
        public static UIElement GetElementUnderMouse()
        {
            if (Application.Current == null)
                return null;
            Point mouse = MousePositionProvider.GetMousePositionOnScreen();
            foreach (Window window in Application.Current.Windows.OfType<Window>().Reverse())
            {
                if (!window.IsVisible || PresentationSource.FromVisual(window) == null)
                    continue;
                Point point = window.PointFromScreen(mouse);
                if (point.X < 0 || point.Y < 0 || point.X > window.ActualWidth || point.Y > window.ActualHeight)
                    continue;
                DependencyObject hit = VisualTreeHelper.HitTest(window, point)?.VisualHit;
                while (hit != null && !(hit is UIElement))
                    hit = VisualTreeHelper.GetParent(hit);
                if (hit != null)
                    return (UIElement)hit;
            }
            return null;
        }
    }
}
