using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Common
{
    public static class DiagramExtensions
    {
        /// <summary>
        /// The element's ancestors, nearest first, whose DataContext is a T.
        /// </summary>
        public static IEnumerable<UIElement> FindParentsWithDataContext<T>(this DependencyObject element)
        {
            // Uses the visual parent when there is one, otherwise the logical parent. Content
            // elements such as Run are climbed too.
            DependencyObject parent = element;
            while ((parent = (parent is Visual ? VisualTreeHelper.GetParent(parent) : null) ?? LogicalTreeHelper.GetParent(parent)) != null)
            {
                // Only FrameworkElements are yielded. Other ancestors are passed through. The walk
                // happens lazily during enumeration.
                if (parent is FrameworkElement frameworkElement && frameworkElement.DataContext is T)
                {
                    yield return frameworkElement;
                }
            }
        }

        public static bool IsArrow(this Key key)
        {
            return key == Key.Left || key == Key.Right || key == Key.Up || key == Key.Down;
        }
    }
}
