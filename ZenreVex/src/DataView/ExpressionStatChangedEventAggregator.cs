using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Statistic;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Tells a player's expression stat cells (data id: the expression stat id) that statistics
	/// their expression reads changed: one PSD change makes one notification per expression stat
	/// that uses a changed filter.
	/// </summary>
	public class ExpressionStatChangedEventAggregator : PlayerDataEventAggregator<PsdChangedEventArgs>
	{
		/// <summary>Hears every PSD change for as long as the aggregator lives (a weak subscription).</summary>
		public ExpressionStatChangedEventAggregator()
		{
			Workflow.EventAggregator.GetEvent<PsdChanged>().Subscribe(OnPsdChanged);
		}

		private void OnPsdChanged(PsdChangedEventArgs e)
		{
			var expressionStats = Workflow.Get<Repository<ExpressionStat>>()?.ListObjects;
			if (expressionStats == null || e.ChangedFiltersIds == null)
				return;
			foreach (var stat in expressionStats.Where(x => x.Expression != null && ExpressionHelper.GetFilterIds(x.Expression).Any(e.ChangedFiltersIds.Contains)).ToList())
				OnDataChanged(e.PlayerAliasKey, stat.Id, e.GameType, e);
		}
	}
}
