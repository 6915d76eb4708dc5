using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
	/// <summary>
	/// A node of the logical view tree. The tree is kept between updates: each node builds its WPF
	/// element (GetRootView), refreshes it when RequiresUpdate is set (UpdateRootView) and places the
	/// elements of its children in it (AddChild/RemoveChild). ManualTreeHelper walks the tree.
	/// </summary>
	public abstract class FrameworkElementLogical
	{
		public readonly List<FrameworkElementLogical> Children = new List<FrameworkElementLogical>();

		/// <summary>Handlers given to weak event aggregators live as long as the node.</summary>
		internal readonly List<Delegate> Handlers = new List<Delegate>();

		public FrameworkElementLogical Parent { get; private set; }

		public FrameworkElementLogical FirstChild => Children.FirstOrDefault();

		/// <summary>The element built for this node, or null while it is not built.</summary>
		public FrameworkElement RootView { get; set; }

		/// <summary>Set when the node's data changed; the next tree update refreshes its element.</summary>
		public bool RequiresUpdate { get; set; }

		public bool IsRemovedFromVisualTree { get; set; }

		public Thickness Margin { get; set; }

		public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Stretch;

		public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Stretch;

		public abstract FrameworkElement GetRootView();

		/// <summary>
		/// Refreshes the element; the default builds a new one, which replaces the old in the parent.
		/// </summary>
		public virtual FrameworkElement UpdateRootView(FrameworkElement rootView)
		{
			return GetRootView();
		}

		public virtual void AddChild(FrameworkElement rootView, FrameworkElement child)
		{
			switch (rootView)
			{
				case Panel panel:
					panel.Children.Add(child);
					break;
				case Decorator decorator:
					decorator.Child = child;
					break;
				case ContentControl contentControl:
					contentControl.Content = child;
					break;
				default:
					throw new InvalidOperationException($"{GetType().Name} can't hold child elements in {rootView?.GetType().Name}");
			}
		}

		public virtual IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
		{
			switch (rootView)
			{
				case Panel panel:
					return panel.Children.OfType<FrameworkElement>();
				case Decorator decorator:
					return decorator.Child is FrameworkElement el ? new[] { el } : Enumerable.Empty<FrameworkElement>();
				case ContentControl contentControl:
					return contentControl.Content is FrameworkElement c ? new[] { c } : Enumerable.Empty<FrameworkElement>();
				default:
					return Enumerable.Empty<FrameworkElement>();
			}
		}

		public virtual void RemoveChild(FrameworkElement rootView, FrameworkElement child)
		{
			switch (rootView)
			{
				case Panel panel:
					panel.Children.Remove(child);
					break;
				case Decorator decorator when decorator.Child == child:
					decorator.Child = null;
					break;
				case ContentControl contentControl when contentControl.Content == child:
					contentControl.Content = null;
					break;
			}
		}

		/// <summary>Copies the node's margin and alignment to its element.</summary>
		public T SetProperties<T>(T element) where T : FrameworkElement
		{
			element.Margin = Margin;
			element.HorizontalAlignment = HorizontalAlignment;
			element.VerticalAlignment = VerticalAlignment;
			return element;
		}

		public void AddLogicalChild(FrameworkElementLogical child)
		{
			child.Parent = this;
			child.IsRemovedFromVisualTree = false;
			Children.Add(child);
		}

		public void RemoveLogicalChild(FrameworkElementLogical child)
		{
			if (Children.Remove(child))
				child.IsRemovedFromVisualTree = true;
		}

		public FrameworkElementLogical WithMargin(double left, double top, double right, double bottom)
		{
			Margin = new Thickness(left, top, right, bottom);
			return this;
		}

		public FrameworkElementLogical AlignTopLeft()
		{
			HorizontalAlignment = HorizontalAlignment.Left;
			VerticalAlignment = VerticalAlignment.Top;
			return this;
		}

		internal void SetParent(FrameworkElementLogical parent)
		{
			Parent = parent;
		}
	}
}
