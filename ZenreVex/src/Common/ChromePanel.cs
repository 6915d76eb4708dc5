using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Common;
using MaterialGglDesign;
using Point = System.Windows.Point;
using Panel = System.Windows.Controls.Panel;

namespace ZenreVex.Common
{
    public class ChromePanel : Panel
    {
        #region Fields

        // panel fields

        private int lineCount;
        private int itemsInLine;
        private double maxHeight;

        // drag & drop fields

        private List<ChromeSlot> slots;
        private FrameworkElement draggedItem;
        private Point initialPoint;
        private Point draggedItemInitialPoint;
        private bool dragging;
        private Point mouseDragPointDelta;
        private bool dragEnded;

        #endregion

        #region Properties

        public Orientation Orientation
		{
			get { return (Orientation) GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}

		public static readonly DependencyProperty OrientationProperty =
			DependencyProperty.Register(
				"Orientation", typeof(Orientation), typeof(ChromePanel),
				new PropertyMetadata(Orientation.Horizontal));

		#endregion

		#region Init

		/// <summary>
		/// Handles adding, removing actions to the internal visual children collection.
		/// </summary>
		/// <param name="visualAdded">
		/// The visual object that was added.
		/// If <c>null</c>. nothing was added.
		/// </param>
		/// <param name="visualRemoved">
		/// The visual object that was removed.
		/// If <c>null</c>. nothing was removed.
		/// </param>
		protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
		{
			base.OnVisualChildrenChanged(visualAdded, visualRemoved);

			// Every added child can start a drag.
			if (visualAdded != null)
			{
				StartDragEvent.SetEnabled(visualAdded, true);
				StartDragEvent.AddDragInitiatedHandler(visualAdded, OnDragInitiated);
			}
		}

		#endregion

		#region Drag & Drop

		/// <summary>
		/// Called when the mouse's left button is released.
		/// This instance is the drag & drop target's in terms of the mouse's focus and routing of events.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnPreviewMouseLeftButtonUp(e);

			if (dragging)
			{
				ReleaseDraggedItem();
			}
		}

		/// <summary>
		/// Called when the mouse's position changes while it is over this element.
		/// This instance is the drag & drop target's in terms of the mouse's focus and routing of events.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnPreviewMouseMove(MouseEventArgs e)
		{
			base.OnPreviewMouseMove(e);
			MoveDraggedItem(e.GetPosition(this));
		}

		/// <summary>
		/// Called when the drag's initiated.
		/// </summary>
		/// <param name="sender">The element occupying the initiated slot.</param>
		/// <param name="e">The original event's data.</param>
		void OnDragInitiated(object sender, RoutedEventArgs e)
		{
			if (!dragging && !dragEnded)
			{
				DragItem(Mouse.GetPosition(this), sender as FrameworkElement);
			}
		}

		/// <summary>
		/// Starts dragging the specified item.
		/// </summary>
		/// <param name="point">The drag initialization start point.</param>
		/// <param name="item">The item to drag.</param>
		void DragItem(Point point, FrameworkElement item)
		{
			draggedItem = item;
			slots = CreateSlots(draggedItem);

			// Capture keeps mouse events coming while the cursor is outside the item. The panel's
			// preview handlers still see them as they tunnel down to the item.
			draggedItem.CaptureMouse();
			// Draws the dragged item above its siblings while it moves.
			Panel.SetZIndex(draggedItem, 250);
			initialPoint = point;
			// Grab point within the item, used to keep the item inside the panel's bounds.
			draggedItemInitialPoint = TranslatePoint(initialPoint, draggedItem);
			// The first delta is measured from the press point.
			mouseDragPointDelta = initialPoint;
			dragging = true;
		}

		/// <summary>
		/// Releases the dragging item.
		/// </summary>
		void ReleaseDraggedItem()
		{
			if (!dragging)
			{
				return;
			}

			dragEnded = true;
			dragging = false;
			draggedItem.ReleaseMouseCapture();

			var draggedSlot = slots.First(x => x.IsDragInitiatorSlot);

			// The dragged item first glides into the bounds it ended on. Only after that are the
			// items reordered and all drag margins cleared.
			AnimateMargin(draggedItem, draggedSlot.GetMarginFromInitialBounds())
				.Completed += (s, e) =>
				{
					Panel.SetZIndex(draggedItem, 0);

					// Indices follow Children order, collapsed children included, as built in
					// CreateSlots.
					ParentItemsControl.MoveItem(draggedSlot.InitialIndex, draggedSlot.CurrentIndex, draggedSlot.Bounds);

					// After the reorder the layout itself places each item, so leftover drag
					// offsets must go.
					foreach (FrameworkElement child in Children)
					{
						child.Margin = new Thickness(0);
					}

					dragEnded = false;
				};
		}

		/// <summary>
		/// Moves the dragging item.
		/// </summary>
		/// <param name="point">The mouse's current point.</param>
		void MoveDraggedItem(Point point)
		{
			if (!dragging)
			{
				return;
			}

			if (Mouse.LeftButton != MouseButtonState.Pressed)
			{
				ReleaseDraggedItem();
				return;
			}

			// Deltas are measured from the previous processed move, not from the press point.
			double deltaX = point.X - mouseDragPointDelta.X;
			double deltaY = point.Y - mouseDragPointDelta.Y;

			Rect draggedSlotBounds = GetLayoutSlot(draggedItem);

			var draggedSlotMargin = new Thickness();

			if (Orientation == Orientation.Horizontal)
			{
				// The margin moves the item by the mouse's horizontal offset and takes the same
				// amount off the far side, so the arranged width stays the same.
				draggedSlotMargin = new Thickness(point.X - initialPoint.X, 0, initialPoint.X - point.X, 0);

				// The item stops at the panel's edges. Returning here also leaves
				// mouseDragPointDelta unchanged, so the next delta is still measured from the last
				// accepted point.
				if (point.X - draggedItemInitialPoint.X <= 0)
				{
					return;
				}

				if (point.X + draggedItem.ActualWidth - draggedItemInitialPoint.X >= ActualWidth)
				{
					return;
				}

				var draggedSlotRightPoint = draggedSlotBounds.TopRight.X;
				var draggedSlotLeftPoint = draggedSlotBounds.X;

				foreach (var slot in (deltaX > 0 ? slots.Where(x => !x.IsDragInitiatorSlot) : slots.Where(x => !x.IsDragInitiatorSlot).Reverse()).ToList())
				{
					if (deltaX > 0)
					{
						// A neighbour moves once its centre falls inside the span the dragged
						// slot's leading edge swept during this move.
						if (draggedSlotRightPoint < slot.BoundsCenter.X && slot.BoundsCenter.X <= draggedSlotRightPoint + deltaX)
						{
							MoveRight(slot);
						}
					}
					else if (draggedSlotLeftPoint + deltaX <= slot.BoundsCenter.X && slot.BoundsCenter.X < draggedSlotLeftPoint)
					{
						MoveLeft(slot);
					}
				}
			}
			else if (Orientation == Orientation.Vertical)
			{
				draggedSlotMargin = new Thickness(0, point.Y - initialPoint.Y, 0, initialPoint.Y - point.Y);

				if (point.Y - draggedItemInitialPoint.Y <= 0)
				{
					return;
				}

				if (point.Y + draggedItem.ActualHeight - draggedItemInitialPoint.Y >= ActualHeight)
				{
					return;
				}

				var draggedSlotTopPoint = draggedSlotBounds.Y;
				var draggedSlotBottomPoint = draggedSlotBounds.BottomRight.Y;

				foreach (var slot in (deltaY > 0 ? slots.Where(x => !x.IsDragInitiatorSlot) : slots.Where(x => !x.IsDragInitiatorSlot).Reverse()).ToList())
				{
					if (deltaY > 0)
					{
						// Dragging down moves the slot below upward, through MoveTop.
						if (draggedSlotBottomPoint < slot.BoundsCenter.Y && slot.BoundsCenter.Y <= draggedSlotBottomPoint + deltaY)
						{
							MoveTop(slot);
						}
					}
					else if (draggedSlotTopPoint + deltaY <= slot.BoundsCenter.Y && slot.BoundsCenter.Y < draggedSlotTopPoint)
					{
						MoveBottom(slot);
					}
				}
			}

			draggedItem.Margin = draggedSlotMargin;
			mouseDragPointDelta = point;
		}

		/// <summary>
		/// Moves the specified slot to the right of the dragged slot.
		/// </summary>
		/// <param name="slot">The slot.</param>
		void MoveLeft(ChromeSlot slot)
		{
			// Swaps the slot with the next entry in slots, keeping the list ordered by
			// CurrentIndex. The slot must not be last in the list.
			slot.CurrentIndex++;
			int neighborIndex = slots.IndexOf(slot);
			
			var neighborSlot = slots[neighborIndex + 1];
			neighborSlot.CurrentIndex--;
			
			slots.Remove(slot);
			slots.Insert(neighborIndex + 1, slot);

			// Keeps the pair packed. A slot at X=100 with a 120-wide neighbour puts the neighbour
			// at 100 and the slot at 220.
			double left = slot.Bounds.X;

			neighborSlot.Bounds = new Rect(
				left,
				neighborSlot.Bounds.Y,
				neighborSlot.Bounds.Width,
				neighborSlot.Bounds.Height);

			slot.Bounds = new Rect(
				left + neighborSlot.Bounds.Width,
				slot.Bounds.Y,
				slot.Bounds.Width,
				slot.Bounds.Height);

			AnimateMargin(slot.Item, slot.GetMarginFromInitialBounds());
		}

		/// <summary>
		/// Moves the specified slot to the left of the dragged slot.
		/// </summary>
		/// <param name="slot">The slot.</param>
		void MoveRight(ChromeSlot slot)
		{
			// Swaps with the previous entry in slots, so the slot must not be first. The slot
			// takes the neighbour's X, and the neighbour moves right by the slot's width.
			slot.CurrentIndex--;
			int neighborIndex = slots.IndexOf(slot);
			
			var neighborSlot = slots[neighborIndex - 1];
			neighborSlot.CurrentIndex++;
			
			slots.Remove(slot);
			slots.Insert(neighborIndex - 1, slot);
			
			double left = neighborSlot.Bounds.X;
			
			neighborSlot.Bounds = new Rect(
				 left + slot.Bounds.Width,
				 neighborSlot.Bounds.Y,
				 neighborSlot.Bounds.Width,
				 neighborSlot.Bounds.Height);
			
			slot.Bounds = new Rect(
				left,
				slot.Bounds.Y,
				slot.Bounds.Width,
				slot.Bounds.Height);
			
			AnimateMargin(slot.Item, slot.GetMarginFromInitialBounds());
		}
		
		/// <summary>
		/// Moves the specified slot to the top of the dragged slot.
		/// </summary>
		/// <param name="slot">The slot.</param>
		void MoveTop(ChromeSlot slot)
		{
			// Vertical counterpart of MoveRight: the slot takes the neighbour's Y, and the
			// neighbour moves down by the slot's height.
			slot.CurrentIndex--;
			int neighborIndex = slots.IndexOf(slot);
			
			var neighborSlot = slots[neighborIndex - 1];
			neighborSlot.CurrentIndex++;
			
			slots.Remove(slot);
			slots.Insert(neighborIndex - 1, slot);
			
			double top = neighborSlot.Bounds.Y;

			neighborSlot.Bounds = new Rect(
				neighborSlot.Bounds.X,
				top + slot.Bounds.Height,
				neighborSlot.Bounds.Width,
				neighborSlot.Bounds.Height);
			
			slot.Bounds = new Rect(
				slot.Bounds.X,
				top,
				slot.Bounds.Width,
				slot.Bounds.Height);
			
			AnimateMargin(slot.Item, slot.GetMarginFromInitialBounds());
		}
		
		/// <summary>
		/// Moves the specified slot to the bottom of the dragged slot.
		/// </summary>
		/// <param name="slot">The slot.</param>
		void MoveBottom(ChromeSlot slot)
		{
			// Vertical counterpart of MoveLeft. The slot must not be last in the list.
			slot.CurrentIndex++;
			int neighborIndex = slots.IndexOf(slot);
			 
			ChromeSlot neighborSlot = slots[neighborIndex + 1];
			neighborSlot.CurrentIndex--;
			slots.Remove(slot);

			slots.Insert(neighborIndex + 1, slot);
			double top = slot.Bounds.Y;
			
			neighborSlot.Bounds = new Rect(
				neighborSlot.Bounds.X,
				top,
				neighborSlot.Bounds.Width,
				neighborSlot.Bounds.Height);
			
			slot.Bounds = new Rect(
				slot.Bounds.X,
				top + neighborSlot.Bounds.Height,
				slot.Bounds.Width,
				slot.Bounds.Height);

			AnimateMargin(slot.Item, slot.GetMarginFromInitialBounds());
		}

		#endregion

		#region Helper methods

		/// <summary>
		/// Gets the element of type <see cref="FrameworkElement"/> from the specified mouse event arguments.
		/// </summary>
		/// <param name="mouseEventArgs">The mouse event arguments.</param>
		/// <returns>The element of type <see cref="FrameworkElement"/>.</returns>
		FrameworkElement GetFrameworkElement(MouseButtonEventArgs mouseEventArgs)
		{
			var originalSource = mouseEventArgs.OriginalSource as DependencyObject;

			while (originalSource != null && !Children.Contains(originalSource as UIElement))
			{
				originalSource = VisualTreeHelper.GetParent(originalSource);
			}

			return originalSource as FrameworkElement;
		}

		/// <summary>
		/// Gets the layout slot size and position.
		/// </summary>
		/// <param name="frameworkElement">The element to retrieve layout slot from.</param>
		/// <returns>The framework element's layout slot.</returns>
		Rect GetLayoutSlot(FrameworkElement frameworkElement)
		{
			var layoutSlot = LayoutInformation.GetLayoutSlot(frameworkElement);
			// Adds the current margin, so the rectangle follows the item's drag offset.
			return new Rect(layoutSlot.Left + frameworkElement.Margin.Left, layoutSlot.Top + frameworkElement.Margin.Top, layoutSlot.Width, layoutSlot.Height);
		}

		/// <summary>
		/// Animates the item's margin asynchronously.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="newMargin">The new margin.</param>
		AnimationTimeline AnimateMargin(FrameworkElement item, Thickness newMargin)
		{
			// FillBehavior.Stop lets the animated value go when the animation ends. The final
			// margin is also written as the local value so the item stays there.
			var thicknessAnimation = new ThicknessAnimation
			{
				To = newMargin,
				Duration = TimeSpan.FromMilliseconds(250),
				FillBehavior = FillBehavior.Stop,
				EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut }
			};
			item.Animate(MarginProperty, thicknessAnimation, () => item.Margin = newMargin);
			return thicknessAnimation;
		}

		/// <summary>
		/// Gets the item's containing <see cref="ItemsControl"/>.
		/// </summary>
		protected virtual ItemsControl ParentItemsControl
		{
			get
			{
				DependencyObject parent = this;

				// Starts with this panel itself and returns null when no ItemsControl is above it.
				while (true)
				{
					if (parent is ItemsControl)
					{
						break;
					}

					parent = VisualTreeHelper.GetParent(parent);
					
					if (parent is null)
					{
						break;
					}
				}

				return parent as ItemsControl;
			}
		}

		#endregion

		#region Panel

		/// <summary>
		/// When overridden in a derived class, measures the size in layout required for child elements and determines a size for the <see cref="T:System.Windows.FrameworkElement"/>-derived class.
		/// </summary>
		/// <param name="constraint">An upper limit <see cref="T:System.Windows.Size"/> that should not be exceeded.</param>
		/// <returns>
		/// The <see cref="T:System.Windows.Size"/> that represents the desired size of the element.
		/// </returns>
		protected override Size MeasureOverride(Size constraint)
		{
			Size desiredSize = new Size();

			lineCount = 1;
			itemsInLine = 0;
			maxHeight = 0d;

			if (Orientation == Orientation.Horizontal)
			{
				int currentLineCount = 0;
				double lineWidth = 0d;
				double maxWidth = 0d;

				foreach (UIElement uiElement in InternalChildren)
				{
					if (uiElement.Visibility == Visibility.Collapsed)
					{
						continue;
					}

					// Counts visible children. GetMeasuredColumnWidths sizes its array from this,
					// so the two must skip the same children.
					itemsInLine++;
					uiElement.Measure(constraint);

					var uiElementSize = GetDesiredSize(uiElement);

					if (maxHeight < uiElementSize.Height)
					{
						maxHeight = uiElementSize.Height;
					}

					// A line breaks only if it already holds a child, so a child wider than the
					// constraint gets a line of its own.
					if (lineWidth + uiElementSize.Width > constraint.Width && currentLineCount > 0)
					{
						if (maxWidth < lineWidth)
						{
							maxWidth = lineWidth;
						}

						lineWidth = uiElementSize.Width;
						currentLineCount = 1;
						lineCount++;
					}
					else
					{
						lineWidth += uiElementSize.Width;
						currentLineCount++;
					}
				}

				if (maxWidth < lineWidth)
				{
					maxWidth = lineWidth;
				}

				// Every line takes the height of the tallest child in the panel, not of its own
				// tallest child.
				desiredSize.Height = maxHeight * lineCount;

				// Reports the widest line, capped at the constraint width.
				desiredSize.Width = double.IsInfinity(desiredSize.Width) || double.IsNaN(desiredSize.Width) || maxWidth < constraint.Width ? maxWidth : constraint.Width;
			}
			else if (Orientation == Orientation.Vertical)
			{
				foreach (UIElement uiElement in InternalChildren)
				{
					if (uiElement.Visibility == Visibility.Collapsed)
					{
						continue;
					}

					itemsInLine++;
					uiElement.Measure(constraint);

					var uiElementSize = GetDesiredSize(uiElement);

					if (desiredSize.Width < uiElementSize.Width)
					{
						desiredSize.Width = uiElementSize.Width;
					}

					desiredSize.Height += uiElementSize.Height;
				}
			}

			return desiredSize;
		}

		/// <summary>
		/// When overridden in a derived class, positions child elements and determines a size for a <see cref="T:System.Windows.FrameworkElement"/> derived class.
		/// </summary>
		/// <param name="arrangeSize">The size that this element should use to arrange its child elements.</param>
		/// <returns>
		/// The <see cref="T:System.Windows.Size"/> that represents the arranged size of this <see cref="T:System.Windows.FrameworkElement"/> derived class and its children.
		/// </returns>
		protected override Size ArrangeOverride(Size arrangeSize)
		{
			if (Orientation == Orientation.Horizontal)
			{
				ArrangeHorizontally(arrangeSize);
			}
			else
			{
				ArrangeVertically(arrangeSize);
			}

			return arrangeSize;
		}

		/// <summary>
		/// When overridden in a derived class, returns a <see cref="T:System.Windows.Media.Geometry"/> for a clipping mask. Otherwise the return value is null.
		/// </summary>
		/// <param name="layoutSlotSize">The size of the part of the <see cref="T:System.Windows.FrameworkElement"/> that is revealed in the layout.</param>
		/// <returns>
		/// The <see cref="T:System.Windows.Media.Geometry"/> that represents the clipping mask, or null if the return value for the base <see cref="M:System.Windows.FrameworkElement.ArrangeOverride(System.Windows.Size)"/> is used.
		/// </returns>
		protected override Geometry GetLayoutClip(Size layoutSlotSize)
		{
			// No clipping, so children offset by drag margins can draw outside the panel.
			return null;
		}

		/// <summary>
		/// Gets the desired size of the specified <see cref="UIElement"/>.
		/// </summary>
		/// <param name="element">The <see cref="UIElement"/>.</param>
		/// <returns>The desired size of the specified <see cref="UIElement"/>.</returns>
		static Size GetDesiredSize(UIElement element)
		{
			// Drag offsets are kept in Margin, so they are taken out of the measured size.
			// Otherwise a drag would resize the layout.
			var margin = (Thickness) element.GetValue(MarginProperty);
			Size desiredSize = new Size();

			desiredSize.Height = Math.Max(0.0, element.DesiredSize.Height - margin.Top - margin.Bottom);
			desiredSize.Width = Math.Max(0.0, element.DesiredSize.Width - margin.Left - margin.Right);
			return desiredSize;
		}

		/// <summary>
		/// Gets the desired width of each visible child.
		/// </summary>
		/// <returns>An array of the desired widths of the visible children.</returns>
		double[] GetMeasuredColumnWidths()
		{
			double[] columnWidths = new double[itemsInLine];
			int index = 0;

			foreach (UIElement element in InternalChildren)
			{
				if (element.Visibility == Visibility.Collapsed)
				{
					continue;
				}

				var desiredSize = GetDesiredSize(element);
				columnWidths[index] = desiredSize.Width;

				index++;
			}

			return columnWidths;
		}

		/// <summary>
		/// Arranges the visible children in lines, placing the line of the selected child at the bottom.
		/// </summary>
		/// <param name="arrangeSize">The size that this element should use to arrange its child elements.</param>
		void ArrangeHorizontally(Size arrangeSize)
		{
			bool multipleLines = lineCount > 1;
			int selectedLineIndex = 0;
			int[] lastChildPerLine = new int[0];
			var position = new Vector();
			double[] columnWidths = GetMeasuredColumnWidths();

			if (multipleLines)
			{
				lastChildPerLine = GetChildrenPerLine(arrangeSize.Width, columnWidths);
				selectedLineIndex = GetSelectedLineIndex(lastChildPerLine);

				if (Orientation == Orientation.Horizontal)
				{
					// Lines are laid out in order, starting low enough that the selected line
					// lands at the bottom. Lines after it wrap to the top. With 3 lines and line 1
					// selected, line 0 sits at 1×maxHeight, line 1 at 2×maxHeight and line 2 at 0.
					position.Y = (lineCount - 1 - selectedLineIndex) * maxHeight;
				}
			}

			int childIndex = 0;
			int lineIndex = 0;

			foreach (UIElement child in InternalChildren)
			{
				if (child.Visibility == Visibility.Collapsed)
				{
					continue;
				}

				// The last child of the last line is detected by position, since lastChildPerLine
				// holds no entry for that line.
				bool isLastInLine = multipleLines && (lineIndex < lastChildPerLine.Length && lastChildPerLine[lineIndex] == childIndex || childIndex == itemsInLine - 1);
				var childSize = new Size(columnWidths[childIndex], maxHeight);

				if (isLastInLine)
				{
					// The last child of a line stretches to the right edge, so rounding leaves no
					// gap.
					childSize.Width = arrangeSize.Width - position.X;
				}

				child.Arrange(new Rect(position.X, position.Y, childSize.Width, childSize.Height));
				position.X += childSize.Width;

				if (isLastInLine)
				{
					// Lines after the selected one restart at the top of the panel.
					if (lineIndex == selectedLineIndex && Orientation == Orientation.Horizontal)
					{
						position.Y = 0d;
					}
					else
					{
						position.Y += maxHeight;
					}

					position.X = 0d;
					lineIndex++;
				}

				childIndex++;
			}
		}

		/// <summary>
		/// Gets the index of the line holding the selected child.
		/// </summary>
		/// <param name="lastChildPerLine">The index of the last child in each line but the last one.</param>
		/// <returns>The index of the selected child's line, or of the last line if none is selected.</returns>
		int GetSelectedLineIndex(int[] lastChildPerLine)
		{
			int lineIndex = 0;
			int childIndex = 0;

			if (lastChildPerLine.Length != 0)
			{
				foreach (UIElement child in InternalChildren)
				{
					if (child.Visibility == Visibility.Collapsed)
					{
						continue;
					}

					if ((bool) child.GetValue(Selector.IsSelectedProperty))
					{
						return lineIndex;
					}

					if (lineIndex < lastChildPerLine.Length && lastChildPerLine[lineIndex] == childIndex)
					{
						lineIndex++;
					}

					childIndex++;
				}
			}

			// With no selected child, the last line counts as selected and the layout keeps its
			// natural order.
			if (Orientation == Orientation.Horizontal)
			{
				lineIndex = lineCount - 1;
			}

			return lineIndex;
		}

		/// <summary>
		/// Gets the index of each line's last child, balancing the lines and
		/// spreading each line's free width among its children.
		/// </summary>
		/// <param name="arrangeWidth">The available width.</param>
		/// <param name="columnWidths">The column widths; the free width is added to them.</param>
		/// <returns>
		/// An array of indices of the last child in each line.
		/// </returns>
		int[] GetChildrenPerLine(double arrangeWidth, double[] columnWidths)
		{
			// Greedy pass first, then balancing. For example, width 300 and four children of 100
			// give lines of 3+1 (free 0 and 200 per child). One move gives 2+2, 50 free each, so
			// every child is arranged 150 wide.
			double bestMaxExtraWidth = 0d;
			int childCount = columnWidths.Length;
			int lastLineIndex = lineCount - 1;
			double currentLineWidth = 0d;
			int currentLineCount = 0;

			// Arrays are sized from lineCount of the last measure pass. The greedy pass here
			// repeats that pass's wrap rule on the arrange width.
			int[] lineEnds = new int[lastLineIndex];
			int[] bestLineEnds = new int[lastLineIndex];
			int[] lineItemsCounts = new int[lineCount];
			double[] lineLengths = new double[lineCount];
			double[] lineExtraWidths = new double[lineCount];
			double[] bestLineExtraWidths = new double[lineCount];

			int currentLineIndex = 0;

			for (int i = 0; i < childCount; i++)
			{
				if (currentLineWidth + columnWidths[i] > arrangeWidth && currentLineCount > 0)
				{
					lineLengths[currentLineIndex] = currentLineWidth;
					lineItemsCounts[currentLineIndex] = currentLineCount;

					// Clamped at zero for a line whose single child is wider than the available
					// width.
					double extraWidth = Math.Max(0d, (arrangeWidth - currentLineWidth) / currentLineCount);
					lineExtraWidths[currentLineIndex] = extraWidth;
					lineEnds[currentLineIndex] = i - 1;

					if (bestMaxExtraWidth < extraWidth)
					{
						bestMaxExtraWidth = extraWidth;
					}

					currentLineIndex++;
					currentLineWidth = columnWidths[i];
					currentLineCount = 1;
				}
				else
				{
					currentLineWidth += columnWidths[i];

					// Zero-width children are left out of the count that divides a line's free
					// width.
					if (columnWidths[i] != 0)
					{
						currentLineCount++;
					}
				}
			}

			// Everything fits on one line, so no line ends are returned.
			if (currentLineIndex == 0)
			{
				return new int[0];
			}

			lineLengths[currentLineIndex] = currentLineWidth;
			lineItemsCounts[currentLineIndex] = currentLineCount;

			double lastExtraWidth = (arrangeWidth - currentLineWidth) / currentLineCount;
			lineExtraWidths[currentLineIndex] = lastExtraWidth;

			if (bestMaxExtraWidth < lastExtraWidth)
			{
				bestMaxExtraWidth = lastExtraWidth;
			}

			lineEnds.CopyTo(bestLineEnds, 0);
			lineExtraWidths.CopyTo(bestLineExtraWidths, 0);

			// move children from the previous line into the line with the most free width
			while (true)
			{
				int widestLineIndex = 0;
				double widestExtraWidth = 0d;

				for (int line = 0; line < lineCount; line++)
				{
					if (widestExtraWidth < lineExtraWidths[line])
					{
						widestExtraWidth = lineExtraWidths[line];
						widestLineIndex = line;
					}
				}

				// Line 0 has no line before it to take from. A strict comparison means ties go to
				// the earlier line, which also ends the loop.
				if (widestLineIndex == 0)
				{
					break;
				}

				int previousLineIndex = widestLineIndex - 1;
				double movedWidth = columnWidths[lineEnds[previousLineIndex]];
				lineLengths[widestLineIndex] += movedWidth;

				// Stops once the moved child would overflow the receiving line. The trial length
				// is dropped together with the working arrays.
				if (!(lineLengths[widestLineIndex] <= arrangeWidth))
				{
					break;
				}

				lineEnds[previousLineIndex]--;
				lineItemsCounts[widestLineIndex]++;
				lineLengths[previousLineIndex] -= movedWidth;
				lineItemsCounts[previousLineIndex]--;

				lineExtraWidths[previousLineIndex] = (arrangeWidth - lineLengths[previousLineIndex]) / lineItemsCounts[previousLineIndex];
				lineExtraWidths[widestLineIndex] = (arrangeWidth - lineLengths[widestLineIndex]) / lineItemsCounts[widestLineIndex];

				double max = 0d;

				for (int line = 0; line < lineCount; line++)
				{
					if (max < lineExtraWidths[line])
					{
						max = lineExtraWidths[line];
					}
				}

				if (max < bestMaxExtraWidth)
				{
					bestMaxExtraWidth = max;
					lineEnds.CopyTo(bestLineEnds, 0);
					lineExtraWidths.CopyTo(bestLineExtraWidths, 0);
				}
			}

			int lineIndex = 0;

			// Writes into the caller's array, so ArrangeHorizontally then arranges each child at
			// its width plus its line's share of free width.
			for (int i = 0; i < childCount; i++)
			{
				columnWidths[i] += bestLineExtraWidths[lineIndex];

				if (lineIndex < lastLineIndex && bestLineEnds[lineIndex] == i)
				{
					lineIndex++;
				}
			}

			return bestLineEnds;
		}

		/// <summary>
		/// Arranges all visible children in a single column.
		/// </summary>
		void ArrangeVertically(Size arrangeSize)
		{
			double current = 0;

			foreach (UIElement uiElement in InternalChildren)
			{
				if (uiElement.Visibility == Visibility.Collapsed)
				{
					continue;
				}

				var desiredSize = GetDesiredSize(uiElement);

				// Each child spans the full width and is stacked by its desired height.
				uiElement.Arrange(new Rect(0.0, current, arrangeSize.Width, desiredSize.Height));

				current += desiredSize.Height;
			}
		}

		#endregion

		#region Update Drag Panel

		/// <summary>
		/// Creates the slots.
		/// </summary>
		/// <param name="draggedItem">The dragged item.</param>
		/// <returns>The list of children.</returns>
		List<ChromeSlot> CreateSlots(FrameworkElement draggedItem)
		{
			var result = new List<ChromeSlot>();
			int index = 0;

			foreach (FrameworkElement child in Children)
			{
				result.Add(new ChromeSlot
				{
					InitialIndex = index,
					CurrentIndex = index,
					Bounds = GetLayoutSlot(child),
					InitialBounds = GetLayoutSlot(child),
					IsDragInitiatorSlot = Equals(child, draggedItem),
					Item = child
				});

				index++;
			}

			return result;
		}

		#endregion
	}
}
