using System.Windows;

namespace Common
{
    public static class MouseHelper
    {
        /// <summary>The cursor in screen pixels.</summary>
        public static Point GetMousePositionOnScreen() => MousePositionProvider.GetMousePositionOnScreen();
    }
}
