/*
 * Collapses a Border to zero size when its measured size does not exceed its border thickness, and
 * skips drawing while its height is almost zero, so empty content leaves no visible frame.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;

namespace ZenreVex.DataView
{
    public class BorderlessEmptyBorder : Border
    {
        protected override Size MeasureOverride(Size constraint)
        {
            var size = base.MeasureOverride(constraint);

            // Both sides must exceed the thickness sums: thickness 1 on each side with a measured
            // 2x10 size gives 0x0.
            if (size.Width > (BorderThickness.Left + BorderThickness.Right) &&
                size.Height > (BorderThickness.Top + BorderThickness.Bottom))
            {
                return size;
            }
            return new Size(0, 0);
        }


        protected override void OnRender(DrawingContext dc)
        {
            if (!ActualHeight.IsAlmostZero())
            {
                base.OnRender(dc);
            }
        }
    }
}
