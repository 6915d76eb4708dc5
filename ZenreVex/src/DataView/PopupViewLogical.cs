using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	/// <summary>
	/// A popup: one page node per stat page of the popup, shown in tabs titled by the pages when
	/// there are several.
	/// </summary>
	public class PopupViewLogical : FrameworkElementLogical
	{
		public Popup Popup;
		public StatisticsViewData Data;
		public StatisticsViewContext Context;

		/// <summary>
		/// Leaves Popup, Data and Context null. GetRootView copes with a null Popup.
		/// </summary>
		protected PopupViewLogical()
		{
		}

		public PopupViewLogical(Popup popup, StatisticsViewData data, StatisticsViewContext context)
		{
			Popup = popup;
			Data = data;
			Context = context;
			// One child per stat page, in the popup's order. With several pages this is also the
			// tab order.
			foreach (var statPage in popup.StatPages)
				AddLogicalChild(ManualTreeHelper.CreateStatPage(statPage, data, context));
		}

		public override FrameworkElement GetRootView()
		{
			var background = Popup?.Background?.ToBrush();
			// The kind of root depends on the child count at build time: tabs for two or more
			// pages, a plain grid for one or none. AddChild, GetChildrenViews and RemoveChild
			// branch on this root type.
			FrameworkElement root = Children.Count > 1
				? new TabControl { Background = background }
				: (FrameworkElement)new Grid { Background = background };
			return SetProperties(root);
		}

		public override FrameworkElement UpdateRootView(FrameworkElement rootView)
		{
			// Keeps the existing root. A later change in page count does not switch between tabs
			// and grid.
			return SetProperties(rootView);
		}

		public override void AddChild(FrameworkElement rootView, FrameworkElement child)
		{
			if (rootView is TabControl tabControl)
				tabControl.Items.Add(new TabItem { Header = (ManualTreeHelper.GetLogicalView(child) as StatPageViewLogical)?.Header, Content = child });
			else
				base.AddChild(rootView, child);
		}

		public override IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
		{
			// Gives back the tab contents, not the TabItems, so callers see the same elements they
			// passed to AddChild.
			return rootView is TabControl tabControl
				? tabControl.Items.OfType<TabItem>().Select(x => x.Content).OfType<FrameworkElement>()
				: base.GetChildrenViews(rootView);
		}

		public override void RemoveChild(FrameworkElement rootView, FrameworkElement child)
		{
			if (rootView is TabControl tabControl)
			{
				var tabItem = tabControl.Items.OfType<TabItem>().FirstOrDefault(x => x.Content == child);
				if (tabItem != null)
				{
					// Clearing Content first releases the child from the TabItem, since a WPF
					// element can have only one logical parent.
					tabItem.Content = null;
					tabControl.Items.Remove(tabItem);
				}
			}
			else
				base.RemoveChild(rootView, child);
		}
	}
}
