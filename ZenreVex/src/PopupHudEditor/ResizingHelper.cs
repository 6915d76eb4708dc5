using System.Windows;

namespace ZenreVex.PopupHudEditor
{
    public static class ResizingHelper
    {
        /// <summary>
        /// The step a thumb makes: a left or top thumb moves the origin and shrinks the size by
        /// the same amount, a right or bottom thumb grows the size, the centre thumb moves.
        /// </summary>
        public static DeltaSize GetShiftDeltaSize(double shiftX, double shiftY, HorizontalAlignment thumbHorizontalAlignment, VerticalAlignment thumbVerticalAlignment)
        {
            if (thumbHorizontalAlignment == HorizontalAlignment.Center && thumbVerticalAlignment == VerticalAlignment.Center)
            {
                return new DeltaSize(shiftX, shiftY, 0, 0);
            }

            bool left = thumbHorizontalAlignment == HorizontalAlignment.Left;
            bool top = thumbVerticalAlignment == VerticalAlignment.Top;
            double width = left ? -shiftX : thumbHorizontalAlignment == HorizontalAlignment.Right ? shiftX : 0;
            double height = top ? -shiftY : thumbVerticalAlignment == VerticalAlignment.Bottom ? shiftY : 0;
            return new DeltaSize(left ? shiftX : 0, top ? shiftY : 0, width, height);
        }
    }
}
