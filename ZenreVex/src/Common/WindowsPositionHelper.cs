using System.Windows;

namespace ZenreVex.Common
{
    public static class WindowsPositionHelper
    {
        /// <summary>A window never gets taller than the working area of the screen (its content scrolls instead).</summary>
        public static T ReduceHeightToFitWorkingArea<T>(this T window) where T : Window
        {
            window.MaxHeight = SystemParameters.WorkArea.Height;
            return window;
        }

        /// <summary>The window opens centred on the screen and no bigger than its working area.</summary>
        public static T SetOpenToFitWorkingArea<T>(this T window) where T : Window
        {
            window.MaxWidth = SystemParameters.WorkArea.Width;
            window.MaxHeight = SystemParameters.WorkArea.Height;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            return window;
        }
    }
}
