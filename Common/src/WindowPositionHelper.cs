using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

namespace Common
{
    public static partial class WindowPositionHelper
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct Win32Point
        {
            public int X, Y;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct Win32Rect
        {
            public int Left, Top, Right, Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MonitorInfo
        {
            public int Size;
            public Win32Rect Monitor, Work;
            public uint Flags;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromPoint(Win32Point point, uint flags);

        [DllImport("user32.dll")]
        private static extern bool GetMonitorInfo(IntPtr monitor, ref MonitorInfo info);

        /// <summary>
        /// Opens the window at the mouse pointer plus the offset, moved as needed so that it lies
        /// in the working area of the monitor under the pointer.
        /// </summary>
        public static void SetToOpenNearMouseToFitMonitor(Window window, double offsetX, double offsetY)
        {
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            Point mouse = MousePositionProvider.GetMousePositionOnScreen();
            var info = new MonitorInfo { Size = Marshal.SizeOf(typeof(MonitorInfo)) };
            GetMonitorInfo(MonitorFromPoint(new Win32Point { X = (int)mouse.X, Y = (int)mouse.Y }, 2), ref info);
            // The size is known once loaded; screen pixels turn into the window's units there.
            window.Loaded += (sender, e) =>
            {
                Matrix toUnits = PresentationSource.FromVisual(window)?.CompositionTarget.TransformFromDevice ?? Matrix.Identity;
                Point position = toUnits.Transform(mouse);
                Rect work = Rect.Transform(new Rect(info.Work.Left, info.Work.Top, info.Work.Right - info.Work.Left, info.Work.Bottom - info.Work.Top), toUnits);
                window.Left = Math.Max(work.Left, Math.Min(position.X + offsetX, work.Right - window.ActualWidth));
                window.Top = Math.Max(work.Top, Math.Min(position.Y + offsetY, work.Bottom - window.ActualHeight));
            };
        }
    }
}
