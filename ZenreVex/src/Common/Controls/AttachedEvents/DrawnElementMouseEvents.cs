using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace ZenreVex.Common.Controls.AttachedEvents
{
    public class DrawnElementEventArgs : RoutedEventArgs
    {
        /// <summary>What the element's IDrawnElementsHitTester returned under the mouse.</summary>
        public object DrawnElement { get; }

        public DrawnElementEventArgs(RoutedEvent routedEvent, object source, object drawnElement) : base(routedEvent, source)
        {
            DrawnElement = drawnElement;
        }
    }

    public delegate void DrawnElementEventHandler(object sender, DrawnElementEventArgs e);

    /// <summary>
    /// Hover events for the parts that an IDrawnElementsHitTester element draws itself: when the
    /// mouse has rested on a part for MouseHovering.DefaultDelayMs, MouseHoverDrawnElement is raised with that part.
    /// </summary>
    public static class DrawnElementMouseEvents
    {
        /// <summary>
        /// Direct routing: only handlers on the element itself are called.
        /// </summary>
        public static readonly RoutedEvent MouseHoverDrawnElementEvent = EventManager.RegisterRoutedEvent(
            "MouseHoverDrawnElement", RoutingStrategy.Direct, typeof(DrawnElementEventHandler), typeof(DrawnElementMouseEvents));

        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached(
            "Enabled", typeof(bool), typeof(DrawnElementMouseEvents), new PropertyMetadata(false, OnEnabledChanged));

        /// <summary>
        /// Holds each element's pending timer, so the next move, a mouse leave or disabling can
        /// stop it.
        /// </summary>
        private static readonly DependencyProperty TimerProperty = DependencyProperty.RegisterAttached(
            "Timer", typeof(DispatcherTimer), typeof(DrawnElementMouseEvents));

        public static void SetEnabled(DependencyObject obj, bool value) => obj.SetValue(EnabledProperty, value);

        public static void AddMouseHoverDrawnElementHandler(UIElement el, DrawnElementEventHandler handler) => el.AddHandler(MouseHoverDrawnElementEvent, handler);

        private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Throws InvalidCastException when set on something that is not a UIElement.
            var el = (UIElement)d;
            // Handlers are detached first, so enabling twice never doubles them. Disabling also
            // stops a pending timer.
            el.MouseMove -= OnMouseMove;
            el.MouseLeave -= OnMouseLeave;
            if ((bool)e.NewValue)
            {
                el.MouseMove += OnMouseMove;
                el.MouseLeave += OnMouseLeave;
            }
            else
                StopTimer(el);
        }

        /// <summary>Each move restarts the wait, so the event comes when the mouse rests.</summary>
        private static void OnMouseMove(object sender, MouseEventArgs e)
        {
            var el = (UIElement)sender;
            StopTimer(el);
            // A new timer for each move. The old one was stopped just above, so at most one is
            // pending per element.
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(MouseHovering.DefaultDelayMs) };
            timer.Tick += (s, args) =>
            {
                // The timer is stopped before the hit test, so the event is raised at most once
                // per rest.
                StopTimer(el);
                // The hit test uses the mouse position when the timer fires. Elements that do not
                // implement IDrawnElementsHitTester never raise the event.
                object drawnElement = (el as IDrawnElementsHitTester)?.GetHitedDrawnElement(Mouse.GetPosition(el));
                // A part under the mouse is not enough; the mouse must still be over the element.
                if (drawnElement != null && el.IsMouseOver)
                    el.RaiseEvent(new DrawnElementEventArgs(MouseHoverDrawnElementEvent, el, drawnElement));
            };
            el.SetValue(TimerProperty, timer);
            timer.Start();
        }

        private static void OnMouseLeave(object sender, MouseEventArgs e) => StopTimer((UIElement)sender);

        private static void StopTimer(UIElement el)
        {
            ((DispatcherTimer)el.GetValue(TimerProperty))?.Stop();
            // Clearing drops the element's reference to the stopped timer.
            el.ClearValue(TimerProperty);
        }
    }
}
