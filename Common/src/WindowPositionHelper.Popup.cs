using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

namespace Common
{
    public static partial class WindowPositionHelper
    {
        /// <summary>When true, the window is moved back into the working area of its monitor whenever its size changes.</summary>
        public static readonly DependencyProperty AdjustPositionToFitMonitorProperty = DependencyProperty.RegisterAttached(
            "AdjustPositionToFitMonitor", typeof(bool), typeof(WindowPositionHelper), new PropertyMetadata(false, OnAdjustPositionToFitMonitorChanged));

        public static void SetAdjustPositionToFitMonitor(Window window, bool value) => window.SetValue(AdjustPositionToFitMonitorProperty, value);

        private static void OnAdjustPositionToFitMonitorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = (Window)d;
            if ((bool)e.NewValue)
                window.SizeChanged += FitOnSizeChanged;
            else
                window.SizeChanged -= FitOnSizeChanged;
        }

        private static void FitOnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var window = (Window)sender;
            // The window's own top-left is used as the monitor point, so the window stays on the
            // monitor holding that corner.
            FitToWorkArea(window, new Point(window.Left, window.Top), new Point(window.Left, window.Top));
        }

        /// <summary>Opens the window centred on the mouse pointer, moved as needed into the working area of that monitor.</summary>
        public static T SetOpenInCenterMouse<T>(T window) where T : Window
        {
            // Manual placement makes WPF keep the Left and Top values set below.
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            // The mouse is read now, when the window is set up, not when it loads.
            Point mouse = MousePositionProvider.GetMousePositionOnScreen();
            window.Loaded += (sender, e) =>
            {
                // The position is treated as device pixels and converted to window units. The
                // presentation source exists by the time Loaded fires.
                Point position = ToUnits(window).Transform(mouse);
                // Centring needs ActualWidth and ActualHeight, which are known only after layout,
                // hence the Loaded event.
                FitToWorkArea(window, new Point(position.X - window.ActualWidth / 2, position.Y - window.ActualHeight / 2), position);
            };
            return window;
        }

        /// <summary>
        /// Without a presentation source, pixels and units are treated as equal.
        /// </summary>
        private static Matrix ToUnits(Window window) => PresentationSource.FromVisual(window)?.CompositionTarget.TransformFromDevice ?? Matrix.Identity;

        /// <summary>Places the window at topLeft (window units), kept inside the working area of the monitor holding screenPoint (window units).</summary>
        private static void FitToWorkArea(Window window, Point topLeft, Point screenPoint)
        {
            Matrix toUnits = ToUnits(window);
            Matrix toPixels = toUnits;
            // Inverting the device-to-unit matrix gives units-to-pixels. At 150% scaling, the unit
            // point (100, 100) becomes the pixel (150, 150).
            toPixels.Invert();
            Point pixels = toPixels.Transform(screenPoint);
            var info = new MonitorInfo { Size = Marshal.SizeOf(typeof(MonitorInfo)) };
            // Flag 2 picks the nearest monitor when the point lies on none. If the call fails, the
            // window is left where it is.
            if (!GetMonitorInfo(MonitorFromPoint(new Win32Point { X = (int)pixels.X, Y = (int)pixels.Y }, 2), ref info))
                return;
            Rect work = Rect.Transform(new Rect(info.Work.Left, info.Work.Top, info.Work.Right - info.Work.Left, info.Work.Bottom - info.Work.Top), toUnits);
            // The right edge is kept inside the work area, but the left edge wins when the window
            // is wider. Example: work area 0..1000, width 400, X 800 gives 600.
            double left = Math.Max(work.Left, Math.Min(topLeft.X, work.Right - window.ActualWidth));
            double top = Math.Max(work.Top, Math.Min(topLeft.Y, work.Bottom - window.ActualHeight));
            // Only changed values are written, so an unchanged position causes no move.
            if (!left.Equals(window.Left))
                window.Left = left;
            if (!top.Equals(window.Top))
                window.Top = top;
        }
    }
}
