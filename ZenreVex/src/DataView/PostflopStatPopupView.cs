/*
 * Gives a postflop stat's popup, built by the base StatPopupView, a body that lists the hands
 * behind the stat, sized by the base's HandsListSize.
 */
using System.Windows;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	/// <summary>The popup of a postflop stat: the hands behind it.</summary>
	public class PostflopStatPopupView : StatPopupView
	{
		public PostflopStatPopupView(int filterId, StatisticsViewData data, StatisticsViewContext context) : base(filterId, data, context)
		{
		}

		protected override FrameworkElementLogical CreateBody(int filterId, Filter filter, StatisticsViewData data, StatisticsViewContext context) =>
			new HandsContainerViewLogical(data, context, filter, HandsListSize);
	}
}
