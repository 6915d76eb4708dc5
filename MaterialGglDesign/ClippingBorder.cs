using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MaterialGglDesign
{
    /// <summary>
    /// A Border that clips its child to its rounded inner edge, so the child's corners don't
    /// stick out of a rounded border.
    /// </summary>
    public class ClippingBorder : Border
    {
        protected override void OnRender(DrawingContext dc)
        {
            if (Child != null)
            {
                // The clip follows the inner edge: the area inside the border lines, with the
                // top-left corner's radius less half the line width.
                Thickness b = BorderThickness;
                double radius = System.Math.Max(0.0, CornerRadius.TopLeft - b.Left / 2);
                Rect inner = new Rect(0, 0, System.Math.Max(0.0, ActualWidth - b.Left - b.Right), System.Math.Max(0.0, ActualHeight - b.Top - b.Bottom));
                Child.Clip = new RectangleGeometry(inner, radius, radius);
            }

            base.OnRender(dc);
        }
    }
}
