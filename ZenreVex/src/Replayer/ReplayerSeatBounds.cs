using System.Windows;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Where a seat lies on the replayer, in pixels.
    /// </summary>
    public class ReplayerSeatBounds
    {
        public Rect Rect { get; }
        public Point Center => new Point(Rect.X + Rect.Width / 2, Rect.Y + Rect.Height / 2);

        public ReplayerSeatBounds(Rect rect)
        {
            Rect = rect;
        }
    }
}
