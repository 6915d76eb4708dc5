using System.Windows;
using System.Windows.Media;

namespace Common
{
    public static class FrameworkElementExtensions
    {
        /// <summary>
        /// The element's own zoom as (ScaleX, ScaleY), from its layout transform or else its render
        /// transform; null when neither is a ScaleTransform.
        /// </summary>
        public static Point? GetScaleTransform(this FrameworkElement el)
        {
            var scale = el.LayoutTransform as ScaleTransform ?? el.RenderTransform as ScaleTransform;
            return scale == null ? default(Point?) : new Point(scale.ScaleX, scale.ScaleY);
        }

        public static void ShiftMargin(this FrameworkElement el, double deltaLeft, double deltaTop)
        {
            el.Margin = el.Margin.Shift(deltaLeft, deltaTop);
        }
    }
}
