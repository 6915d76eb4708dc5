using System.Windows;
using System.Windows.Input;

namespace MaterialGglDesign
{
    /// <summary>
    /// Raises DragInitiated on an element when, with the attached Enabled set, the left mouse
    /// button is pressed on it and the mouse then moves beyond the system drag distance.
    /// </summary>
    public static class StartDragEvent
    {
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached(
            "Enabled", typeof(bool), typeof(StartDragEvent), new PropertyMetadata(false, OnEnabledChanged));

        /// <summary>
        /// The event bubbles, so a container can handle drags started in any enabled child.
        /// </summary>
        public static readonly RoutedEvent DragInitiatedEvent = EventManager.RegisterRoutedEvent(
            "DragInitiated", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(StartDragEvent));

        // Where the left button went down on the element; unset when no drag is pending.
        private static readonly DependencyProperty PressPointProperty = DependencyProperty.RegisterAttached(
            "PressPoint", typeof(Point?), typeof(StartDragEvent), new PropertyMetadata(null));

        public static bool GetEnabled(DependencyObject element) => (bool)element.GetValue(EnabledProperty);

        public static void SetEnabled(DependencyObject element, bool value) => element.SetValue(EnabledProperty, value);

        public static void AddDragInitiatedHandler(DependencyObject element, RoutedEventHandler handler)
        {
            (element as UIElement)?.AddHandler(DragInitiatedEvent, handler);
        }

        public static void RemoveDragInitiatedHandler(DependencyObject element, RoutedEventHandler handler)
        {
            (element as UIElement)?.RemoveHandler(DragInitiatedEvent, handler);
        }

        private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Targets that are not UIElements are ignored.
            if (!(d is UIElement element))
            {
                return;
            }

            // Handlers are removed first, so setting true twice never subscribes twice. Removing a
            // handler that was never added does nothing.
            element.PreviewMouseLeftButtonDown -= OnPress;
            element.PreviewMouseMove -= OnMove;
            element.PreviewMouseLeftButtonUp -= OnRelease;
            if ((bool)e.NewValue)
            {
                // Preview events reach this element before its children handle the mouse. A child
                // that marks clicks handled still starts drags.
                element.PreviewMouseLeftButtonDown += OnPress;
                element.PreviewMouseMove += OnMove;
                element.PreviewMouseLeftButtonUp += OnRelease;
            }
        }

        private static void OnPress(object sender, MouseButtonEventArgs e)
        {
            var element = (UIElement)sender;
            // The position is relative to the element, the same frame that OnMove measures in.
            element.SetValue(PressPointProperty, e.GetPosition(element));
        }

        private static void OnRelease(object sender, MouseButtonEventArgs e)
        {
            ((UIElement)sender).ClearValue(PressPointProperty);
        }

        private static void OnMove(object sender, MouseEventArgs e)
        {
            var element = (UIElement)sender;
            var pressPoint = (Point?)element.GetValue(PressPointProperty);
            if (pressPoint == null)
            {
                return;
            }

            // The button was released without OnRelease running here, so the pending drag is
            // dropped.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                element.ClearValue(PressPointProperty);
                return;
            }

            Vector moved = e.GetPosition(element) - pressPoint.Value;
            // Either axis reaching its system threshold starts the drag. With a threshold of 4, a
            // move of (4, 0) triggers it.
            if (System.Math.Abs(moved.X) >= SystemParameters.MinimumHorizontalDragDistance ||
                System.Math.Abs(moved.Y) >= SystemParameters.MinimumVerticalDragDistance)
            {
                // The press point is cleared before raising the event, so it fires once per press
                // even if the mouse keeps moving.
                element.ClearValue(PressPointProperty);
                element.RaiseEvent(new RoutedEventArgs(DragInitiatedEvent, element));
            }
        }
    }
}
