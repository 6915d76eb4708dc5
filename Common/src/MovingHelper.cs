/*
 * Lets the user drag a WPF window or element with the left or right mouse button, driven by
 * attached properties. Setting Enabled to true adds a Loaded handler, and once the element loads
 * it subscribes the down, up and move handlers picked by the button and preview flags. Mouse down
 * records the screen position and starts a drag. Each move while a configured button is held
 * shifts a Window's Left/Top, a Grid child's Margin or a Canvas child's Left/Top, dividing by any
 * parent scale. The drag state lives in static fields shared by every element, and Moved reports
 * either each step's offset or the summed offset at mouse up.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Common
{
    public static class MovingHelper
    {
        public class MovedEventArgs : RoutedEventArgs
        {
            /// <summary>
            /// Holds the step offset when PublishBoolEventContinuosly is set, otherwise the total
            /// offset since mouse down; when a parent scale was found it is in the parent's
            /// unscaled units.
            /// </summary>
            public Point Delta;
        }
        /// <summary>
        /// Desktop and SizeableDialog cast the element to Window and move Left/Top. Grid and
        /// parentFixedSize shift Margin. Canvas shifts Canvas.Left/Top.
        /// </summary>
        public enum ContainerTypes { Grid, Canvas, Desktop, SizeableDialog, parentFixedSize }
        public delegate void MovedEventHandler(object sender, MovedEventArgs args);

        /// <summary>
        /// With Direct routing, Moved is raised only on the dragged element itself and does not
        /// bubble to its parents.
        /// </summary>
        public static readonly RoutedEvent MovedEvent =
            EventManager.RegisterRoutedEvent("Moved", RoutingStrategy.Direct, typeof(MovedEventHandler), typeof(MovingHelper));

        /// <summary>
        /// Only a change to true subscribes anything. Setting it back to false leaves the handlers
        /// attached, but MovingObject_MouseDown checks Enabled, so no new drag starts.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(MovingHelper), new UIPropertyMetadata(false,new PropertyChangedCallback(OnEnabledChanged)));

        public static readonly DependencyProperty MoveByLeftMouseProperty =
            DependencyProperty.RegisterAttached("MoveByLeftMouse", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));

        public static readonly DependencyProperty MoveByRightMouseProperty =
            DependencyProperty.RegisterAttached("MoveByRightMouse", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));

        public static readonly DependencyProperty ContainerTypeProperty =
            DependencyProperty.RegisterAttached("ContainerType", typeof(ContainerTypes), typeof(MovingHelper), new UIPropertyMetadata(ContainerTypes.Grid));

        /// <summary>
        /// Capturing on mouse down keeps move and up events arriving after the pointer leaves the
        /// element's bounds.
        /// </summary>
        public static readonly DependencyProperty AllowCaptureMouseProperty =
            DependencyProperty.RegisterAttached("AllowCaptureMouse", typeof(bool), typeof(MovingHelper), new UIPropertyMetadata(true));

        public static readonly DependencyProperty MarginRestrictionProperty =
            DependencyProperty.RegisterAttached("MarginRestriction", typeof(MarginRestrictionTypes), typeof(MovingHelper), new PropertyMetadata(MarginRestrictionTypes.None));

        public static readonly DependencyProperty SubsribeOnPreviewEventsProperty =
            DependencyProperty.RegisterAttached("SubsribeOnPreviewEvents", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));

        /// <summary>
        /// When true, Moved is raised on every move step instead of once at mouse up.
        /// </summary>
        public static readonly DependencyProperty PublishBoolEventContinuoslyProperty =
            DependencyProperty.RegisterAttached("PublishBoolEventContinuosly", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));

        /// <summary>
        /// This optional gate is checked only at mouse down; null lets every drag start.
        /// </summary>
        public static readonly DependencyProperty ConditionProperty =
            DependencyProperty.RegisterAttached("Condition", typeof(Func<bool>), typeof(MovingHelper), new PropertyMetadata(null));

        /// <summary>
        /// Holds the screen position of the previous mouse event, not of the button press, because
        /// each move overwrites it, so every delta is incremental.
        /// </summary>
        private static Point mouseStartPosition;

        /// <summary>
        /// Sums the applied offsets since the last accepted mouse down; mouse up reports this sum.
        /// </summary>
        private static Point totalDelta;

        private static bool moving;

        /// <summary>
        /// Set only once a move has actually shifted the element, so mouse up can tell a drag from
        /// a plain click.
        /// </summary>
        private static bool movingAlready;

        /// <summary>
        /// The Add/Remove pair lets XAML attach handlers to MovingHelper.Moved; objects that are
        /// not UIElements are ignored.
        /// </summary>
        public static void AddMovedHandler(DependencyObject d, MovedEventHandler handler)
        {
            UIElement element = d as UIElement;
            if (element != null)
                element.AddHandler(MovedEvent, handler);/*if UIElement does not contain a reference to its handler - AddHandler will do it*/
        }

        public static void RemoveMovedHandler(DependencyObject d, MovedEventHandler handler)
        {
            UIElement element = d as UIElement;
            if (element != null)
                element.RemoveHandler(MovedEvent, handler);
        }

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        public static bool GetMoveByLeftMouse(DependencyObject obj)
        {
            return (bool)obj.GetValue(MoveByLeftMouseProperty);
        }

        public static void SetMoveByLeftMouse(DependencyObject obj, bool value)
        {
            obj.SetValue(MoveByLeftMouseProperty, value);
        }

        public static bool GetMoveByRightMouse(DependencyObject obj)
        {
            return (bool)obj.GetValue(MoveByRightMouseProperty);
        }

        public static void SetMoveByRightMouse(DependencyObject obj, bool value)
        {
            obj.SetValue(MoveByRightMouseProperty, value);
        }

        public static ContainerTypes GetContainerType(DependencyObject obj)
        {
            return (ContainerTypes)obj.GetValue(ContainerTypeProperty);
        }

        public static void SetContainerType(DependencyObject obj, ContainerTypes value)
        {
            obj.SetValue(ContainerTypeProperty, value);
        }

        public static bool GetAllowCaptureMouse(DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowCaptureMouseProperty);
        }

        public static void SetAllowCaptureMouse(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowCaptureMouseProperty, value);
        }

        public static MarginRestrictionTypes GetMarginRestriction(DependencyObject obj)
        {
            return (MarginRestrictionTypes)obj.GetValue(MarginRestrictionProperty);
        }

        public static void SetMarginRestriction(DependencyObject obj, MarginRestrictionTypes value)
        {
            obj.SetValue(MarginRestrictionProperty, value);
        }

        public static bool GetSubsribeOnPreviewEvents(DependencyObject obj)
        {
            return (bool)obj.GetValue(SubsribeOnPreviewEventsProperty);
        }

        public static void SetSubsribeOnPreviewEvents(DependencyObject obj, bool value)
        {
            obj.SetValue(SubsribeOnPreviewEventsProperty, value);
        }

        public static bool GetPublishBoolEventContinuosly(DependencyObject obj)
        {
            return (bool)obj.GetValue(PublishBoolEventContinuoslyProperty);
        }

        public static void SetPublishBoolEventContinuosly(DependencyObject obj, bool value)
        {
            obj.SetValue(PublishBoolEventContinuoslyProperty, value);
        }

        public static Func<bool> GetCondition(DependencyObject obj)
        {
            return (Func<bool>)obj.GetValue(ConditionProperty);
        }

        public static void SetCondition(DependencyObject obj, Func<bool> value)
        {
            obj.SetValue(ConditionProperty, value);
        }

        /// <summary>
        /// d must be a FrameworkElement or the cast throws. Subscription waits for Loaded so that
        /// flags set after Enabled are already in place. Flags changed after load are not picked
        /// up.
        /// </summary>
        private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement el = (FrameworkElement)d;
            if ((bool)e.NewValue == true)
            {
                el.Loaded += (s, e1) =>
                {
                    // Within the preview branch, right takes precedence, so with both flags set
                    // only the right-button preview events are hooked here; the left bubbling
                    // events are still added below.
                    if (GetSubsribeOnPreviewEvents(el))
                    {
                        if (GetMoveByRightMouse(el))
                        {
                            el.PreviewMouseRightButtonDown += MovingObject_MouseDown;
                            el.PreviewMouseRightButtonUp += MovingObject_MouseUp;
                            el.PreviewMouseMove += el_MouseMove;
                        }
                        else if (GetMoveByLeftMouse(el))
                        {
                            el.PreviewMouseLeftButtonDown += MovingObject_MouseDown;
                            el.PreviewMouseLeftButtonUp += MovingObject_MouseUp;
                            el.PreviewMouseMove += el_MouseMove;
                        }
                    }
                    else if (GetMoveByRightMouse(el))
                    {
                        el.MouseRightButtonDown += MovingObject_MouseDown;
                        el.MouseRightButtonUp += MovingObject_MouseUp;
                        el.MouseMove += el_MouseMove;
                    }
                    // Left-button bubbling events are hooked whatever the preview flag says.
                    // MouseMove is skipped only when right is also set, because a right branch
                    // already hooked a move event. With preview and left only, both preview and
                    // bubbling moves call el_MouseMove; the second call sees a zero delta because
                    // the first already updated mouseStartPosition.
                    if (GetMoveByLeftMouse(el))
                    {
                        el.MouseLeftButtonDown += MovingObject_MouseDown;
                        el.MouseLeftButtonUp += MovingObject_MouseUp;
                        if (!GetMoveByRightMouse(el))
                            el.MouseMove += el_MouseMove;
                    }
                };
            }
        }

        /// <summary>
        /// sender is the element the handler was attached to. A drag starts only if Enabled is true
        /// and Condition is null or returns true.
        /// </summary>
        private static void MovingObject_MouseDown(object sender, MouseButtonEventArgs e)
        {
            UIElement senderElement = sender as UIElement;
            if (GetEnabled(senderElement) && (GetCondition(senderElement) == null || GetCondition(senderElement)()))
            {
                if (GetAllowCaptureMouse(senderElement)) 
                    senderElement.CaptureMouse();
                // Screen coordinates are used because the element moves under the pointer, and
                // element-relative positions would shift along with it.
                mouseStartPosition = MousePositionProvider.GetMousePositionOnScreen();
                totalDelta = new Point();
                moving = true;
            }
        }
        /// <summary>
        /// Runs on every mouse move, dragging or not. A move counts as dragging only when the
        /// moving flag is set and one of the configured buttons is currently pressed.
        /// </summary>
        private static void el_MouseMove(object sender, MouseEventArgs e)
        {
            Point newLocation = MousePositionProvider.GetMousePositionOnScreen();
            DependencyObject originator = (DependencyObject)sender;
            bool buttonPressed = (GetMoveByLeftMouse(originator) && Mouse.LeftButton == MouseButtonState.Pressed)
                || (GetMoveByRightMouse(originator) && Mouse.RightButton == MouseButtonState.Pressed);
            if (buttonPressed && moving)
            {
                movingAlready = true;
                // For example, a previous position of (100,50) and a current position of (110,45)
                // give a delta of (10,-5).
                Point delta = new Point(newLocation.X - mouseStartPosition.X, newLocation.Y - mouseStartPosition.Y);
                var el = (FrameworkElement)sender;
                var scale = default(Point?);
                switch (GetContainerType(el))
                {
                    case ContainerTypes.Desktop:
                    case ContainerTypes.SizeableDialog:
                        ((Window)el).Left += delta.X;
                        ((Window)el).Top += delta.Y;
                        break;
                    case ContainerTypes.Grid:
                    case ContainerTypes.parentFixedSize:
                        // Only a Grid parent is asked for its scale; any other parent gives null,
                        // and the raw delta is used. With a parent scale of (2,2), a delta of
                        // (10,-5) shifts the margin by (5,-2.5), keeping the element under the
                        // pointer.
                        scale = ((el.Parent as Grid)?.GetScaleTransform());
                        if (scale.HasValue)
                        {
                            el.Margin = el.Margin.Shift(delta.X / scale.Value.X, delta.Y / scale.Value.Y);
                        }
                        else
                        {
                            el.Margin = el.Margin.Shift(delta.X, delta.Y);
                        }
                        break;
                    case ContainerTypes.Canvas:
                        // Canvas.Left/Top must already hold numbers. When unset they read as NaN,
                        // and adding a delta keeps them NaN.
                        scale = ((el.Parent as Canvas)?.GetScaleTransform());
                        if (scale.HasValue)
                        {
                            Canvas.SetLeft(el, Canvas.GetLeft(el) + delta.X / scale.Value.X);
                            Canvas.SetTop(el, Canvas.GetTop(el) + delta.Y / scale.Value.Y);
                        }
                        else
                        {
                            Canvas.SetLeft(el, Canvas.GetLeft(el) + delta.X);
                            Canvas.SetTop(el, Canvas.GetTop(el) + delta.Y);
                        }
                        break;
                }
                // Desktop and SizeableDialog never set scale, so for windows the raw screen delta
                // is reported.
                var effectDelta = scale.HasValue ? new Point(delta.X / scale.Value.X, delta.Y / scale.Value.Y) : delta;
                totalDelta = totalDelta.Shift(effectDelta);
                // The restriction runs after the shift, so it corrects the result; totalDelta
                // still includes the offset before that correction.
                CorrectElRestrictedArea(el);
                if (GetPublishBoolEventContinuosly(originator) && el != null)
                    el.RaiseEvent(new MovedEventArgs() { Delta = effectDelta, RoutedEvent = MovedEvent });
            }
            // Updated on every call, so after a non-drag move the next delta is measured from the
            // latest pointer position.
            mouseStartPosition = newLocation;
        }
        /// <summary>
        /// Ends the drag for whichever element gets the button-up. Handled is set only after a real
        /// move, so handlers later in the route still see plain clicks but not drag releases.
        /// </summary>
        private static void MovingObject_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var fel = sender as FrameworkElement;
            if (GetAllowCaptureMouse(fel))
                fel.ReleaseMouseCapture();
            moving = false;
            if (movingAlready)
            {
                movingAlready = false;
                if (!GetPublishBoolEventContinuosly(fel))
                    fel?.RaiseEvent(new MovedEventArgs() { Delta = totalDelta, RoutedEvent = MovedEvent });
                e.Handled = true;
            }
        }
        /// <summary>
        /// Only LeftTop acts. A negative left or top margin is shifted back to zero; for example,
        /// Left -7 is shifted by 7 to 0. Margin is re-read after the first shift because
        /// ShiftMargin replaces it. Only Margin is corrected, so Canvas positions and window
        /// Left/Top are not limited here.
        /// </summary>
        private static void CorrectElRestrictedArea(FrameworkElement el)
        {
            switch (GetMarginRestriction(el))
            {
                case MarginRestrictionTypes.None:
                    return;
                case MarginRestrictionTypes.LeftTop:
                    {
                        var margin = el.Margin;
                        if (margin.Left < 0)
                            el.ShiftMargin(-margin.Left, 0);
                        margin = el.Margin;
                        if (margin.Top < 0)
                            el.ShiftMargin(0, -margin.Top);
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns the same window so calls can be chained. Passing false clears only the left flag
        /// and leaves Enabled and the container type. The flags are read in the Loaded handler, so
        /// this must run before the window loads.
        /// </summary>
        public static T ToMoveWindowByLeftMouse<T>(this T wnd, bool value=true)
            where T : Window
        {
            if (value)
            {
                MovingHelper.SetEnabled(wnd, true);
                MovingHelper.SetMoveByLeftMouse(wnd, true);
                MovingHelper.SetContainerType(wnd, MovingHelper.ContainerTypes.Desktop);
            }
            else
                MovingHelper.SetMoveByLeftMouse(wnd, false);
            return wnd;
        }
        /// <summary>
        /// Passing false changes nothing. Like the left-button helper, it has to run before the
        /// window loads for the right-button handlers to be subscribed.
        /// </summary>
        public static T ToMoveByRightMouse<T>(this T wnd, bool condition=true)
            where T : Window
        {
            if (condition)
            {
                if (!MovingHelper.GetEnabled(wnd))
                    MovingHelper.SetEnabled(wnd, true);
                MovingHelper.SetMoveByRightMouse(wnd, true);
                MovingHelper.SetContainerType(wnd, MovingHelper.ContainerTypes.Desktop);
            }
            return wnd;
        }
    }
}
