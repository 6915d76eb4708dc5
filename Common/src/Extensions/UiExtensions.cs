using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Common
{
    public static class ObjectCastExtensions
    {
        /// <summary>The object as T; throws InvalidCastException when it is not one.</summary>
        public static T Cast<T>(this object obj) => (T)obj;
    }

    /// <summary>
    /// Inside namespace Common the object Cast above is found before Linq's; this keeps Linq's
    /// meaning for sequences there. Internal, so other assemblies see Linq's Cast only.
    /// </summary>
    internal static class SequenceCastExtensions
    {
        public static IEnumerable<T> Cast<T>(this IEnumerable source) => Enumerable.Cast<T>(source);
    }

    public static class UiExtensions
    {
        public static IEnumerable<T> NotNull<T>(this IEnumerable<T> source) where T : class =>
            source.Where(x => x != null);

        /// <summary>
        /// Animates the property, starting on the next dispatcher turn so that the caller may still
        /// attach handlers to the timeline; onCompleted runs when it ends.
        /// </summary>
        public static void Animate(this FrameworkElement element, DependencyProperty property, AnimationTimeline animation, Action onCompleted = null)
        {
            if (onCompleted != null)
            {
                animation.Completed += (s, e) => onCompleted();
            }

            element.Dispatcher.BeginInvoke(new Action(() => element.BeginAnimation(property, animation)));
        }

        /// <summary>
        /// Moves the item at oldIndex to newIndex in the control's source (or its own items) and
        /// brings the moved container into view with the given size.
        /// </summary>
        public static void MoveItem(this ItemsControl itemsControl, int oldIndex, int newIndex, Rect bounds)
        {
            if (oldIndex == newIndex)
            {
                return;
            }

            IList items = itemsControl.ItemsSource as IList ?? itemsControl.Items;
            object item = items[oldIndex];
            items.RemoveAt(oldIndex);
            items.Insert(newIndex, item);

            (itemsControl.ItemContainerGenerator.ContainerFromIndex(newIndex) as FrameworkElement)?.BringIntoView(new Rect(bounds.Size));
        }
    }
}
