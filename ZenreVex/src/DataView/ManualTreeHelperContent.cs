using System;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	/// <summary>
	/// The builder of a stat page's nodes from its layout: page → items → content (stats table,
	/// preflop diagram, hands list) → cells.
	/// </summary>
	public static partial class ManualTreeHelper
	{
		/// <summary>Ids of the system stats (SystemStatCellContent.EntityId).</summary>
		public const int SystemStatStacksize = 1, SystemStatEffStacksize = 2, SystemStatEffStacksizeVsHero = 3, SystemStatNotesIcon = 4;

		/// <summary>The node of a stat page: its items placed where the page puts them.</summary>
		public static StatPageViewLogical CreateStatPage(StatPage statPage, StatisticsViewData data, StatisticsViewContext context)
		{
			var page = new StatPageViewLogical { Header = statPage.Title ?? statPage.Name };
			foreach (var item in statPage.StatPageItems)
			{
				var bounds = item.Bounds;
				page.AddLogicalChild(new StatPageItemViewLogical(item, data, context, null)
					.WithMargin(bounds.X, bounds.Y, 0, 0)
					.AlignTopLeft());
			}
			return page;
		}

		/// <summary>The node of a page item's content; null for content that has no view here.</summary>
		public static FrameworkElementLogical CreateContentLogical(StatPageItem item, StatisticsViewData data, StatisticsViewContext context)
		{
			switch (item.Content)
			{
				case StatsTable statsTable:
					return new StatsTableViewLogical(statsTable, data, context);
				case PreflopDiagramOptions preflopDiagramOptions:
					return new PreflopDiagramViewLogical(preflopDiagramOptions, data, context);
				case HandsContainer handsContainer:
					var bounds = item.Bounds;
					// The container lists the hands of its own filter's stat, read again on each change.
					var handsData = data.Clone().WithStatData(data.GameTypeStatData?.GetStatData(handsContainer.FilterId));
					var handsCell = new HandsContainerViewLogical(handsData, context, handsContainer.FilterId.GetFilter(),
						new Size(bounds.Width > 0 ? bounds.Width : double.PositiveInfinity, bounds.Height > 0 ? bounds.Height : double.PositiveInfinity));
					Subscribe<PsdChangedEventArgs>(handsCell, context.FilterStatDataEventAggregator, handsContainer.FilterId, data, _ =>
					{
						handsData.StatData = data.GameTypeStatData?.GetStatData(handsContainer.FilterId);
						handsCell.OnFilterStatDataChanged();
					});
					return handsCell;
				default:
					return null;
			}
		}

		/// <summary>
		/// The node of a table cell's content, subscribed to the changes of the data it shows; null
		/// for an empty cell.
		/// </summary>
		public static FrameworkElementLogical CreateCellContentLogical(StatsTableCell cell, StatisticsViewData data, StatisticsViewContext context)
		{
			switch (cell.Content)
			{
				case StatCellContent<Filter> filterContent:
					var filterCell = new FilterCellContentViewLogical(filterContent, data, context, cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
					Subscribe<PsdChangedEventArgs>(filterCell, context.FilterStatDataEventAggregator, filterContent.EntityId, data, _ => filterCell.OnFilterDataChanged());
					Subscribe<PsdChangedEventArgs>(filterCell, context.FilterStatDataEventAggregator, filterContent.ColorRangesDependancyId, data, _ => filterCell.OnColoraDependancyFilterDataChanged());
					return filterCell;
				case StatCellContent<ExpressionStat> expressionContent:
					var expressionCell = new ExpressionStatCellContentViewLogical(expressionContent, data, context);
					Subscribe<PsdChangedEventArgs>(expressionCell, context.ExpressionEventAggregator, expressionContent.EntityId, data, _ =>
					{
						expressionCell.Update();
						expressionCell.RequiresUpdate = true;
					});
					Subscribe<PsdChangedEventArgs>(expressionCell, context.FilterStatDataEventAggregator, expressionContent.ColorRangesDependancyId, data, _ => expressionCell.OnColoraDependancyFilterDataChanged());
					return expressionCell;
				case SystemStatCellContent systemContent:
					switch (systemContent.EntityId)
					{
						case SystemStatStacksize:
							return new StacksizeViewLogical(systemContent, data, context);
						case SystemStatEffStacksize:
							return new EffStacksizeViewLogical(systemContent, data, context);
						case SystemStatEffStacksizeVsHero:
							return new EffStacksizeVsHeroViewLogical(systemContent, data, context);
						case SystemStatNotesIcon:
							return new NotesIconViewLogical(data, context);
						default:
							return null;
					}
				case TextCellContent textContent:
					var textCell = new TextCellContentViewLogical(textContent, data, context);
					Subscribe<PsdChangedEventArgs>(textCell, context.FilterStatDataEventAggregator, textContent.ColorRangesDependancyId, data, _ => textCell.OnColorDependancyFilterDataChanged());
					return textCell;
				case BadgeCellContent badgeContent:
					var badgeCell = new BadgeCellContentViewLogical(badgeContent, data, context);
					Subscribe<int>(badgeCell, context.BadgeActivatedEventAggregator, badgeContent.EntityId, data, _ => badgeCell.OnBadgeActivated());
					Subscribe<int>(badgeCell, context.BadgeDeactivatedEventAggregator, badgeContent.EntityId, data, _ => badgeCell.OnBadgeDeactivated());
					return badgeCell;
				default:
					return null;
			}
		}

		private static void Subscribe<T>(FrameworkElementLogical node, PlayerDataEventAggregator<T> aggregator, int dataId, StatisticsViewData data, Action<T> action)
		{
			if (dataId != 0)
				Subscribe(node, aggregator, dataId, data.PlayerAliasKey, data.GameTypeOption?.GameType, action);
		}

		/// <summary>
		/// Subscribes a node's handler; the aggregators hold handlers weakly, so the node keeps it
		/// alive as long as the node lives.
		/// </summary>
		public static void Subscribe<T>(FrameworkElementLogical node, PlayerDataEventAggregator<T> aggregator, int dataId, PlayerAliasKey player, GameType gameType, Action<T> action)
		{
			if (aggregator == null)
				return;
			node.Handlers.Add(action);
			aggregator.Subscribe(dataId, player, gameType, action);
		}
	}
}
