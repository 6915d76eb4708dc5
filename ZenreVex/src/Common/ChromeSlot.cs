using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// The place of one ChromePanel child during a drag: where it was and where it is to go.
    /// </summary>
    public class ChromeSlot
    {
        public int InitialIndex;
        public int CurrentIndex;
        public Rect Bounds;
        public Rect InitialBounds;
        public bool IsDragInitiatorSlot;
        public FrameworkElement Item;

        public Point BoundsCenter => new Point(Bounds.X + Bounds.Width / 2, Bounds.Y + Bounds.Height / 2);

        /// <summary>
        /// The margin that shows the item, still arranged at InitialBounds, at Bounds (same size).
        /// </summary>
        public Thickness GetMarginFromInitialBounds()
        {
            double dx = Bounds.X - InitialBounds.X;
            double dy = Bounds.Y - InitialBounds.Y;
            return new Thickness(dx, dy, -dx, -dy);
        }
    }
}
