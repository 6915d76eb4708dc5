using System.Windows;
using System.Windows.Input;

namespace ZenreVex.Common
{
    /// <summary>
    /// Attached properties that report a double left click on an element to an observer; with
    /// ByRightClick a single right click is reported the same way.
    /// </summary>
    public static class DoubleClickHelper
    {
        public static readonly DependencyProperty DoubleClickObserverProperty = DependencyProperty.RegisterAttached(
            "DoubleClickObserver", typeof(IDoubleClickObserver), typeof(DoubleClickHelper), new PropertyMetadata(null, OnObserverChanged));

        public static readonly DependencyProperty ByRightClickProperty = DependencyProperty.RegisterAttached(
            "ByRightClick", typeof(bool), typeof(DoubleClickHelper), new PropertyMetadata(false));

        public static IDoubleClickObserver GetDoubleClickObserver(DependencyObject obj) => (IDoubleClickObserver)obj.GetValue(DoubleClickObserverProperty);

        public static void SetDoubleClickObserver(DependencyObject obj, IDoubleClickObserver value) => obj.SetValue(DoubleClickObserverProperty, value);

        public static bool GetByRightClick(DependencyObject obj) => (bool)obj.GetValue(ByRightClickProperty);

        public static void SetByRightClick(DependencyObject obj, bool value) => obj.SetValue(ByRightClickProperty, value);

        /// <summary>
        /// Handlers are removed before being added, so changing the observer never subscribes
        /// twice. A null observer leaves the element with no handlers, and elements that are not a
        /// UIElement are ignored.
        /// </summary>
        private static void OnObserverChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is UIElement element))
                return;
            element.MouseLeftButtonDown -= OnMouseLeftButtonDown;
            element.MouseRightButtonUp -= OnMouseRightButtonUp;
            if (e.NewValue == null)
                return;
            element.MouseLeftButtonDown += OnMouseLeftButtonDown;
            element.MouseRightButtonUp += OnMouseRightButtonUp;
        }

        private static void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // ClickCount is 2 on the second press of a double click. A triple click (3) is not
            // reported.
            if (e.ClickCount == 2)
                Notify((DependencyObject)sender, e);
        }

        /// <summary>
        /// The right button is reported on release. ByRightClick is read at click time, so it can
        /// change without resubscribing.
        /// </summary>
        private static void OnMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (GetByRightClick((DependencyObject)sender))
                Notify((DependencyObject)sender, e);
        }

        private static void Notify(DependencyObject element, MouseButtonEventArgs e)
        {
            var observer = GetDoubleClickObserver(element);
            if (observer == null)
                return;
            observer.OnDoubleClick();
            // The click is marked handled only when an observer was told, so it stops routing only
            // then.
            e.Handled = true;
        }
    }
}
