using System.Runtime.InteropServices;
using System.Windows;

namespace Common
{
    public static class MousePositionProvider
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct Win32Point
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out Win32Point point);

        /// <summary>
        /// The cursor in screen pixels, independent of the element under it.
        /// </summary>
        public static Point GetMousePositionOnScreen()
        {
            GetCursorPos(out var point);
            return new Point(point.X, point.Y);
        }
    }
}
