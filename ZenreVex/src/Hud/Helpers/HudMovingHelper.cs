/*
 * Lets the user drag HUD elements inside a parent Grid, and converts pixel shifts to and from
 * fractions of the table size. Stored offsets are relative, so a placement scales with the table.
 * A moved element can be checked against the grid bounds and clamped back into view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Config;

namespace ZenreVex.Hud.Helpers
{
    public class HudMovingHelper
    {
        public static void BindToMovingEvents(UIElement el, MovingHelper.MovedEventHandler handler)
        {
            MovingHelper.SetEnabled(el, true);
            MovingHelper.SetMoveByLeftMouse(el, true);
            MovingHelper.SetMoveByRightMouse(el, true);
            MovingHelper.SetContainerType(el, MovingHelper.ContainerTypes.Grid);
            // The lambda is evaluated when a move is attempted. Locking or unlocking the HUD
            // therefore takes effect without rebinding.
            MovingHelper.SetCondition(el, () => !ConfigHudGeneral.I.IsHudLocked);
            MovingHelper.SetPublishBoolEventContinuosly(el, true);
            MovingHelper.AddMovedHandler(el, handler);
        }

        /// <summary>
        /// Divides the pixel delta by the table size. For example, (80, 30) on an 800×600 table
        /// gives (0.1, 0.05).
        /// </summary>
        public static Point GetDeltaRelativeSize(Rect tableArea, Point delta)
        {
            var deltaRel = new Point();
            deltaRel.X = delta.X / tableArea.Width;
            deltaRel.Y = delta.Y / tableArea.Height;

            return deltaRel;
        }

        public static bool IsOutParentGrid(FrameworkElement el)
        {
            Grid parentGrid = el.FindParent<Grid>();
            if (parentGrid == null)
                throw new InvalidOperationException("Parent grid can't be null");

            //check margins
            Thickness marg = el.Margin;
            // The -1 lets an element whose far edge ends exactly at the grid edge count as inside.
            // For example, left 700 plus width 101 minus 1 is 800, which is not greater than a
            // grid width of 800.
            if (marg.Left < 0 ||
                marg.Top < 0 ||
                marg.Left + el.ActualWidth - 1 > parentGrid.ActualWidth ||
                marg.Top + el.ActualHeight - 1 > parentGrid.ActualHeight)
                return true;

            return false;
        }

        /// <summary>
        /// Set margins of element to make sure that it is in parent grid visible area.
        /// </summary>
        /// <returns>relative shift delta of elemnt's margins if applied.</returns>
        public static Point ShiftToVisibleArea(FrameworkElement el, Rect tableArea)
        {
            Grid parentGrid = el.FindParent<Grid>();
            if (parentGrid == null)
                throw new InvalidOperationException("Parent grid can't be null");

            ////create a backup of el's margins
            Thickness oldMargin = el.Margin;

            // Clamps left and top to the range 0 through grid size minus element size minus 2, and
            // resets right and bottom to 0. Min is applied after Max, so an element larger than
            // the grid gets a negative margin. Example: grid 800, element 100, left 750 becomes
            // 698.
            el.Margin = new Thickness(Math.Min(parentGrid.ActualWidth - el.ActualWidth - 2, Math.Max(0, el.Margin.Left)),
                      Math.Min(parentGrid.ActualHeight - el.ActualHeight - 2, Math.Max(0, el.Margin.Top)),
                      0, 0);

            //now we can calculate the delta
            Point shiftRel = new Point();

            //relative so we divide over the size of the table
            shiftRel.X = (el.Margin.Left - oldMargin.Left) / tableArea.Width;
            // Continuing the example, a shift of -52 on an 800-wide table gives -0.065 for X.
            shiftRel.Y = (el.Margin.Top - oldMargin.Top) / tableArea.Height;

            return shiftRel;
        }

        /// <summary>
        /// This is the inverse of the relative conversion: the delta is scaled back to pixels by
        /// the table size before the margin is moved. A null element is ignored.
        /// </summary>
        public static void ShiftByRelativeDelta(FrameworkElement el, Rect tableArea, Point delta)
        {
            if (el == null)
                return;

            el.ShiftMargin(tableArea.Width * delta.X, tableArea.Height * delta.Y);
        }
    }
}
