using System.Windows;

namespace Common
{
    /// <summary>
    /// Both overloads return a new point. Point is a struct, so the argument is never changed.
    /// </summary>
    public static class PointExtensions
    {
        public static Point Shift(this Point point, double deltaX, double deltaY)
        {
            return new Point(point.X + deltaX, point.Y + deltaY);
        }

        public static Point Shift(this Point point, Point delta)
        {
            return new Point(point.X + delta.X, point.Y + delta.Y);
        }
    }
}
