using System.Linq;
using System.Windows;
using ZenreVex.DataView.LogicalTree.Helpers;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Builds the WPF elements of a logical view tree and brings them up to date: elements of nodes
	/// that require an update are refreshed (or replaced), elements of removed nodes are taken out
	/// and nodes added since are built.
	/// </summary>
	public static partial class ManualTreeHelper
	{
		public static readonly DependencyProperty LogicalViewProperty = DependencyProperty.RegisterAttached(
			"LogicalView", typeof(FrameworkElementLogical), typeof(ManualTreeHelper), new PropertyMetadata(null));

		public static void SetLogicalView(DependencyObject element, FrameworkElementLogical value) => element.SetValue(LogicalViewProperty, value);

		public static FrameworkElementLogical GetLogicalView(DependencyObject element) => (FrameworkElementLogical)element.GetValue(LogicalViewProperty);

		/// <summary>Builds the element of the node and, inside it, those of its children.</summary>
		public static FrameworkElement BuildVisualTree(FrameworkElementLogical parent, FrameworkElementLogical logical)
		{
			if (parent != null && logical.Parent == null)
				logical.SetParent(parent);
			var view = logical.GetRootView();
			Attach(logical, view);
			foreach (var child in logical.Children.ToList())
				logical.AddChild(view, BuildVisualTree(logical, child));
			return view;
		}

		/// <summary>
		/// Brings the elements of the node and its subtree up to date; a node without an element yet
		/// is built.
		/// </summary>
		public static void UpdateVisualTree(FrameworkElementLogical logical, FrameworkElementLogical parent)
		{
			var view = logical.RootView;
			if (view == null)
			{
				view = BuildVisualTree(parent, logical);
				if (parent?.RootView != null)
					parent.AddChild(parent.RootView, view);
				return;
			}
			if (logical.RequiresUpdate)
			{
				logical.RequiresUpdate = false;
				var newView = logical.UpdateRootView(view);
				if (newView != null && newView != view)
				{
					// The children's elements move from the old element to the new one.
					foreach (var child in logical.Children.Where(x => x.RootView != null))
					{
						logical.RemoveChild(view, child.RootView);
						logical.AddChild(newView, child.RootView);
					}
					Attach(logical, newView);
					if (parent?.RootView != null)
					{
						parent.RemoveChild(parent.RootView, view);
						parent.AddChild(parent.RootView, newView);
					}
					view = newView;
				}
			}
			// Elements of nodes no longer among the children are taken out; elements that no node
			// made (decorations of the node itself) stay.
			foreach (var childView in logical.GetChildrenViews(view).ToList())
			{
				var childLogical = GetLogicalView(childView);
				if (childLogical != null && childLogical != logical && !logical.Children.Contains(childLogical))
				{
					logical.RemoveChild(view, childView);
					childLogical.IsRemovedFromVisualTree = true;
				}
			}
			var childrenViews = logical.GetChildrenViews(view).ToList();
			foreach (var child in logical.Children.ToList())
			{
				if (child.RootView == null || !childrenViews.Contains(child.RootView))
				{
					child.RootView = null;
					logical.AddChild(view, BuildVisualTree(logical, child));
				}
				else
				{
					UpdateVisualTree(child, logical);
				}
			}
		}

		private static void Attach(FrameworkElementLogical logical, FrameworkElement view)
		{
			logical.RootView = view;
			logical.RequiresUpdate = false;
			logical.IsRemovedFromVisualTree = false;
			SetLogicalView(view, logical);
			(logical as IAssignPopupHelper)?.AssignPopup(view);
		}
	}
}
