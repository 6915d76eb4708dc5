using System.Windows;
using System.Windows.Media;

namespace ZenreVex.Entities
{
    public static class HudScaleHelper
    {
        /// <summary>Width to height of a poker table as the clients draw it (792 x 546).</summary>
        public const double TableAspectRatio = 792.0 / 546;

        /// <summary>
        /// The area the HUD of a table takes: the client area (screen pixels) divided by the screen's
        /// scale, and the gaps beside a table that is wider or taller than its proportions.
        /// </summary>
        public static HudTableArea GetHudTableArea(Rect clientArea) => GetHudTableArea(clientArea, GetScale());

        public static HudTableArea GetHudTableArea(Rect clientArea, double scale)
        {
            var area = new Rect(clientArea.X / scale, clientArea.Y / scale, clientArea.Width / scale, clientArea.Height / scale);
            var result = new HudTableArea { PrescaledClientArea = area };
            if (area.Height > 0 && area.Width / area.Height > TableAspectRatio)
                result.PrescaledGapX = (area.Width - area.Height * TableAspectRatio) / 2;
            else if (area.Width > 0)
                result.PrescaledGapY = (area.Height - area.Width / TableAspectRatio) / 2;
            return result;
        }

        /// <summary>The screen's scale (1 at 96 dpi) taken from the main window; 1 without one.</summary>
        public static double GetScale()
        {
            var application = Application.Current;
            if (application == null)
                return 1;
            return application.Dispatcher.Invoke(() => application.MainWindow == null ? 1 : VisualTreeHelper.GetDpi(application.MainWindow).DpiScaleX);
        }
    }
}
