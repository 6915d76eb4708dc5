/*
 * Centers an item inside the scrolling viewport of an ItemsControl. It first tries an immediate
 * scroll. When that fails, a ListView is asked to bring the item into view and a second attempt is
 * queued at Loaded dispatcher priority. Each attempt finds the item's container, climbs to the
 * ScrollContentPresenter and picks the IScrollInfo that actually scrolls. It then computes the
 * container's center in that object's offset units and sets a clamped centering offset on each
 * scrollable axis.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;

namespace ZenreVex.Common.Extensions
{
    public static class ItemsControlExtensions
    {
        /// <summary>
        /// The immediate attempt fails when the item has no container yet, as with virtualized
        /// items outside the realized range.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ScrollToCenterOfView(this ItemsControl itemsControl, object item)
        {
            // Scroll immediately if possible
            if (itemsControl.TryScrollToCenterOfView(item))
            {
                return;
            }

            // Otherwise wait until everything is loaded, then scroll
            if (itemsControl is ListView)
            {
                ((ListView) itemsControl).ScrollIntoView(item);
            }
            // Loaded priority runs after pending layout, so a container realized by ScrollIntoView
            // can be found on the retry; the retry's result is discarded.
            itemsControl.Dispatcher.BeginInvoke(DispatcherPriority.Loaded,
                (Action)(() => itemsControl.TryScrollToCenterOfView(item)));
        }


        /// <summary>
        /// Returns false, leaving offsets untouched, when no container or presenter is found.
        /// Without content scrolling the presenter scrolls in pixels itself. Otherwise the
        /// presenter's content is used, else the first visual child of an ItemsPresenter content
        /// (normally its items panel), else the presenter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool TryScrollToCenterOfView(this ItemsControl itemsControl, object item)
        {
            // Find the container
            var container = itemsControl.ItemContainerGenerator.ContainerFromItem(item) as UIElement;
            if (container == null)
            {
                return false;
            }

            // Find the ScrollContentPresenter
            ScrollContentPresenter presenter = null;
            for (Visual vis = container; vis != null; vis = VisualTreeHelper.GetParent(vis) as Visual)
            {
                if ((presenter = vis as ScrollContentPresenter) != null)
                {
                    break;
                }
                // Stopping at the ItemsControl keeps a presenter of an outer scroll viewer from
                // being used.
                if (vis == itemsControl)
                {
                    break;
                }
            }
            if (presenter == null)
            {
                return false;
            }

            // Find the IScrollInfo
            var scrollInfo = !presenter.CanContentScroll
                ? (IScrollInfo)presenter
                : presenter.Content as IScrollInfo ?? FindVisualChild(presenter.Content as ItemsPresenter) as IScrollInfo ??
                  presenter;

            // Compute the center point of the container relative to the scrollInfo
            var size   = container.RenderSize;
            var center = container.TransformToAncestor((Visual)scrollInfo).Transform(new Point(size.Width / 2, size.Height / 2));
            // The transform gives the center relative to the visible viewport; adding the current
            // offsets turns it into a position within the full extent.
            center.Y += scrollInfo.VerticalOffset;

            // Adjust for logical scrolling
            center.X += scrollInfo.HorizontalOffset;
            if (scrollInfo is StackPanel || scrollInfo is VirtualizingStackPanel)
            {
                // Stack panels that scroll logically measure offsets in items, so the center
                // becomes the item index plus half an item, e.g. index 4 gives 4.5.
                var logicalCenter = itemsControl.ItemContainerGenerator.IndexFromContainer(container) + 0.5;
                var orientation = scrollInfo is StackPanel ?
                    ((StackPanel)scrollInfo).Orientation : ((VirtualizingStackPanel)scrollInfo).Orientation;
                if (orientation == Orientation.Horizontal)
                {
                    center.X = logicalCenter;
                }
                else
                {
                    center.Y = logicalCenter;
                }
            }

            // Scroll the center of the container to the center of the viewport
            if (scrollInfo.CanVerticallyScroll)
            {
                scrollInfo.SetVerticalOffset(CalculateScrollOffset(center.Y, scrollInfo.ViewportHeight,
                    scrollInfo.ExtentHeight));
            }
            if (scrollInfo.CanHorizontallyScroll)
            {
                scrollInfo.SetHorizontalOffset(CalculateScrollOffset(center.X, scrollInfo.ViewportWidth,
                    scrollInfo.ExtentWidth));
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static double CalculateScrollOffset(double rawOffset, double viewportSize, double extentSize)
        {
            // With viewport 20 and extent 100, raw 50 gives 40 (center at mid-viewport), raw 5
            // gives 0, and raw 95 gives 80, capped at 100 − 20.
            return Math.Min(extentSize - viewportSize, Math.Max(0, rawOffset - viewportSize / 2));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static DependencyObject FindVisualChild(Visual visual)
        {
            if (visual == null)
            {
                return null;
            }
            if (VisualTreeHelper.GetChildrenCount(visual) == 0)
            {
                return null;
            }
            return VisualTreeHelper.GetChild(visual, 0);
        }
    }
}
