using System;
using System.Windows;
using System.Windows.Threading;

namespace ZenreVex.Common.Controls.AttachedEvents
{
    /// <summary>
    /// Raises MouseLeaveDelayed when the mouse has left an element and not come back within
    /// DelayMs, so that it can cross a gap (e.g. from a popup to the element that opened it).
    /// </summary>
    public static class MouseLeaveDelayed
    {
        private const int DelayMs = 300;

        public static readonly RoutedEvent MouseLeaveDelayedEvent = EventManager.RegisterRoutedEvent(
            "MouseLeaveDelayed", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(MouseLeaveDelayed));

        private static readonly DependencyProperty TimerProperty = DependencyProperty.RegisterAttached(
            "Timer", typeof(DispatcherTimer), typeof(MouseLeaveDelayed));

        public static void AddMouseLeaveDelayedHandler(UIElement el, RoutedEventHandler handler)
        {
            // The mouse events are hooked once per element, with the first handler.
            el.MouseLeave -= OnMouseLeave;
            el.MouseEnter -= OnMouseEnter;
            el.MouseLeave += OnMouseLeave;
            el.MouseEnter += OnMouseEnter;
            el.AddHandler(MouseLeaveDelayedEvent, handler);
        }

        private static void OnMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var el = (UIElement)sender;
            StopTimer(el);
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(DelayMs) };
            timer.Tick += (s, args) =>
            {
                StopTimer(el);
                if (!el.IsMouseOver)
                    el.RaiseEvent(new RoutedEventArgs(MouseLeaveDelayedEvent, el));
            };
            el.SetValue(TimerProperty, timer);
            timer.Start();
        }

        private static void OnMouseEnter(object sender, System.Windows.Input.MouseEventArgs e) => StopTimer((UIElement)sender);

        private static void StopTimer(UIElement el)
        {
            ((DispatcherTimer)el.GetValue(TimerProperty))?.Stop();
            el.ClearValue(TimerProperty);
        }
    }
}
