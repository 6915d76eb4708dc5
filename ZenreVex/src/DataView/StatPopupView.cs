using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	/// <summary>
	/// The popup of one stat: its name and value (cases/opportunities), the player's notes on it,
	/// and, below, what the stat is made of (the range diagram for a preflop stat, the hands for a
	/// postflop one).
	/// </summary>
	public abstract class StatPopupView : StackPanel
	{
		/// <summary>The largest size the list of hands takes.</summary>
		protected static readonly Size HandsListSize = new Size(600, 400);

		protected StatPopupView(int filterId, StatisticsViewData data, StatisticsViewContext context)
		{
			var filter = filterId.GetFilter();
			var value = data.StatData == null ? null : StatValueHelper.GetStatValue(data.StatData.Cases, data.StatData.Opportunities);
			Children.Add(new TextBlock
			{
				Text = $"{filter?.Name}: {(value == null ? "--" : $"{value.ValueString} ({value.Cases}/{value.Opps})")}",
				FontWeight = FontWeights.Bold,
				Margin = new Thickness(0, 0, 0, 4)
			});
			Children.Add(new StatNotesDialogView(data, context, filterId));
			Children.Add(ManualTreeHelper.BuildVisualTree(null, CreateBody(filterId, filter, data, context)));
		}

		protected abstract FrameworkElementLogical CreateBody(int filterId, Filter filter, StatisticsViewData data, StatisticsViewContext context);
	}
}
