/*
 * Lays out a stat page: its root view is a StatsPagePanel, and each child view is appended to the
 * panel's children in the order it is added.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.Model;
using Common;
using ZenreVex.Hud;

namespace ZenreVex.DataView
{
	public class StatPageViewLogical : FrameworkElementLogical
	{
		static PreflopChartsDetectionManager prechartsMgr = Workflow.Get<PreflopChartsDetectionManager>();

		public string Header;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FrameworkElement GetRootView()
		{
			return new StatsPagePanel();
		}

		/// <summary>
		/// This relies on rootView being the StatsPagePanel created by GetRootView.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void AddChild(FrameworkElement rootView, FrameworkElement child)
		{
			(rootView as StatsPagePanel).Children.Add(child);
		}
	}
}
