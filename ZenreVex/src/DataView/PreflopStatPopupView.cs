using System.Windows;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	/// <summary>The popup of a preflop stat: the range diagram of its hands.</summary>
	public class PreflopStatPopupView : StatPopupView
	{
		public PreflopStatPopupView(int filterId, StatisticsViewData data, StatisticsViewContext context) : base(filterId, data, context)
		{
		}

		protected override FrameworkElementLogical CreateBody(int filterId, Filter filter, StatisticsViewData data, StatisticsViewContext context) =>
			new PreflopDiagramViewLogical(new PreflopDiagramOptions { FilterId = filterId }, data, context);
	}
}
