using System;
using System.Windows;
using System.Windows.Threading;

namespace ZenreVex.Common
{
    /// <summary>
    /// Raises MouseHover on an element (UIElement or a content element such as a Run) when the
    /// mouse has stayed over it for DelayMs; leaving it earlier cancels.
    /// </summary>
    public static class MouseHovering
    {
        public const int DefaultDelayMs = 400;

        public static readonly RoutedEvent MouseHoverEvent = EventManager.RegisterRoutedEvent(
            "MouseHover", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(MouseHovering));

        public static readonly DependencyProperty EnableProperty = DependencyProperty.RegisterAttached(
            "Enable", typeof(bool), typeof(MouseHovering), new PropertyMetadata(false, OnEnableChanged));

        public static readonly DependencyProperty DelayMsProperty = DependencyProperty.RegisterAttached(
            "DelayMs", typeof(int), typeof(MouseHovering), new PropertyMetadata(DefaultDelayMs));

        /// <summary>
        /// The pending timer is kept on the element itself, so a leave or a new enter can stop it.
        /// </summary>
        private static readonly DependencyProperty TimerProperty = DependencyProperty.RegisterAttached(
            "Timer", typeof(DispatcherTimer), typeof(MouseHovering));

        public static void SetEnable(DependencyObject obj, bool value) => obj.SetValue(EnableProperty, value);

        public static int GetDelayMs(DependencyObject obj) => (int)obj.GetValue(DelayMsProperty);

        public static void SetDelayMs(DependencyObject obj, int value) => obj.SetValue(DelayMsProperty, value);

        /// <summary>
        /// MouseHover routes directly, so handlers must be on the element itself. A non-input
        /// element throws.
        /// </summary>
        public static void AddMouseHoverHandler(DependencyObject obj, RoutedEventHandler handler) => AsInputElement(obj).AddHandler(MouseHoverEvent, handler);

        private static IInputElement AsInputElement(DependencyObject obj)
        {
            return obj as IInputElement ?? throw new ArgumentException("MouseHovering needs a UIElement or a ContentElement", nameof(obj));
        }

        /// <summary>
        /// Removing before adding keeps a single subscription. Turning the flag off also cancels a
        /// pending hover.
        /// </summary>
        private static void OnEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var el = AsInputElement(d);
            el.MouseEnter -= OnMouseEnter;
            el.MouseLeave -= OnMouseLeave;
            if ((bool)e.NewValue)
            {
                el.MouseEnter += OnMouseEnter;
                el.MouseLeave += OnMouseLeave;
            }
            else
                StopTimer(d);
        }

        private static void OnMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var d = (DependencyObject)sender;
            // A timer still pending from an earlier enter is stopped first, so one entry raises at
            // most one hover.
            StopTimer(d);
            // The delay is read on each enter. Zero or a negative value becomes 1 ms.
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(Math.Max(1, GetDelayMs(d))) };
            timer.Tick += (s, args) =>
            {
                // Stopping before raising makes the hover fire once per entry, not on every
                // interval.
                StopTimer(d);
                ((IInputElement)d).RaiseEvent(new RoutedEventArgs(MouseHoverEvent, d));
            };
            d.SetValue(TimerProperty, timer);
            timer.Start();
        }

        private static void OnMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            StopTimer((DependencyObject)sender);
        }

        private static void StopTimer(DependencyObject d)
        {
            ((DispatcherTimer)d.GetValue(TimerProperty))?.Stop();
            // Clearing drops the reference to the stopped timer.
            d.ClearValue(TimerProperty);
        }
    }
}
