using System;
using System.Windows;
using System.Windows.Input;

namespace Common
{
    /// <summary>
    /// Window behaviours set in one call: close on a click of the left or right button. A press
    /// that ends as a drag (the window moved) is no click.
    /// </summary>
    public static class WindowAttachedProperties
    {
        private const double MaxClickMove = 3;

        private static readonly DependencyProperty PressPositionProperty = DependencyProperty.RegisterAttached(
            "PressPosition", typeof(Point?), typeof(WindowAttachedProperties));

        public static T ToCloseOnLeftClick<T>(this T wnd, bool value = true) where T : Window
        {
            if (value)
                OnClick(wnd, MouseButton.Left, () =>
                {
                    wnd.Close();
                    return true;
                });
            return wnd;
        }

        /// <param name="condition">when set, the window closes only while it returns true</param>
        public static T ToCloseOnRightClick<T>(this T wnd, bool value = true, Func<bool> condition = null) where T : Window
        {
            if (value)
                OnClick(wnd, MouseButton.Right, () =>
                {
                    if (condition != null && !condition())
                        return false;
                    wnd.Close();
                    return true;
                });
            return wnd;
        }

        /// <summary>
        /// Runs the action when the button is pressed and released on the element without moving
        /// the mouse, and no control inside took the press (a tab, a button, a text box). An
        /// action that returns true handles the click: the click handlers added after it do not run.
        /// </summary>
        public static void OnClick(UIElement el, MouseButton button, Func<bool> action)
        {
            // Each press starts without a position; it gets one only if nothing handled it.
            el.PreviewMouseDown += (s, e) =>
            {
                if (e.ChangedButton == button)
                    el.ClearValue(PressPositionProperty);
            };
            el.MouseDown += (s, e) =>
            {
                if (e.ChangedButton == button)
                    el.SetValue(PressPositionProperty, MousePositionProvider.GetMousePositionOnScreen());
            };
            el.MouseUp += (s, e) =>
            {
                if (e.ChangedButton != button)
                    return;
                var pressed = (Point?)el.GetValue(PressPositionProperty);
                if (pressed.HasValue && IsClick(pressed.Value, MousePositionProvider.GetMousePositionOnScreen()) && action())
                    e.Handled = true;
            };
        }

        private static bool IsClick(Point pressed, Point released)
        {
            return Math.Abs(released.X - pressed.X) <= MaxClickMove && Math.Abs(released.Y - pressed.Y) <= MaxClickMove;
        }
    }
}
