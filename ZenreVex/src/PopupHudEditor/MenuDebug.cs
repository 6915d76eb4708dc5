/*
 * Defines an attached boolean property, Enable, that markup or code can set on any element. A
 * change to its value subscribes handlers to the element's left mouse button down and up events,
 * both the preview and the bubbling forms.
 */
using System.Windows;

namespace ZenreVex.PopupHudEditor
{
    public class MenuDebug
    {
        public static readonly DependencyProperty EnableProperty =
            DependencyProperty.RegisterAttached("Enable", typeof(bool), typeof(MenuDebug), new PropertyMetadata(false, (obj, args) =>
            {
                // The cast requires a FrameworkElement, so setting Enable on any other
                // DependencyObject throws here.
                var element = (FrameworkElement)obj;
                element.MouseLeftButtonDown += (s, e1) =>
                {
                };

                element.PreviewMouseLeftButtonDown += (s, e1) =>
                {
                };

                element.MouseLeftButtonUp += (s, e1) =>
                {
                };

                element.PreviewMouseLeftButtonUp += (s, e1) =>
                {
                };
            }));

        public static bool GetEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableProperty);
        }

        public static void SetEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableProperty, value);
        }
    }
}
