using System.Windows;

namespace Common
{
    public static partial class WindowPositionHelper
    {
        /// <summary>The window is kept inside its monitor's working area whenever its size changes.</summary>
        public static T AdjustPositionToFitMonitor<T>(T window) where T : Window
        {
            SetAdjustPositionToFitMonitor(window, true);
            return window;
        }
    }
}
