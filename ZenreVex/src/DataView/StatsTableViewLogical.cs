using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	/// <summary>
	/// A stats table: a grid of cells, each a border (background, edge, padding) around the node of
	/// its content. In the HUD, cells with display options show only while the player's hand data
	/// hits them, and a fold trims the cells that don't stay after a fold.
	/// </summary>
	public class StatsTableViewLogical : GridLogical
	{
		public readonly StatsTable StatTable;
		private readonly StatisticsViewData data;
		private readonly StatisticsViewContext context;
		private readonly List<StatsTableCellViewLogical> cells;
		private readonly List<StatsTableCellViewLogical> removedDueToFold = new List<StatsTableCellViewLogical>();
		private PlayerDynamicDisplayData displayData;

		public StatsTableViewLogical(StatsTable statTable, StatisticsViewData data, StatisticsViewContext context)
		{
			StatTable = statTable;
			this.data = data;
			this.context = context;
			displayData = data.PlayerDynamicDisplayData;
			bool isHero = context.IsHudOnHero || data.PlayerInHand?.IsHero == true;
			// Cells meant for the hero are left out on other players.
			cells = statTable.Cells
				.Where(x => !x.ShowOnlyOnHero || isHero)
				.Select(x => new StatsTableCellViewLogical(x, ManualTreeHelper.CreateCellContentLogical(x, data, context)))
				.ToList();
			cells.Where(IsShown).ToList().ForEach(AddLogicalChild);
			if (context.IsHud && context.DisplayDataEventAggregator != null && cells.Any(x => x.Cell.DisplayOptions != null))
				ManualTreeHelper.Subscribe<PlayerDynamicDisplayData>(this, context.DisplayDataEventAggregator, 0, PlayerAliasKey.FromSinglePlayer(context.Player ?? data.Player), null, OnDisplayDataChanged);
		}

		public bool HasRemovedCellsDueToPlayerFold => removedDueToFold.Count > 0;

		public override FrameworkElement GetRootView()
		{
			var grid = new Grid();
			for (int i = 0; i < StatTable.ColumnCount; i++)
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			for (int i = 0; i < StatTable.RowCount; i++)
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			return SetProperties(grid);
		}

		/// <summary>
		/// A cell stays after a fold only when it has display options of its own that don't hide it
		/// on a fold.
		/// </summary>
		private static bool IsShownAfterFold(StatsTableCell cell) => cell.DisplayOptions != null && !cell.DisplayOptions.HideWhenPlayerFolded;

		public bool HasCellsToShowAfterFold() => Children.OfType<StatsTableCellViewLogical>().Any(x => IsShownAfterFold(x.Cell));

		public void OnPlayerFolded()
		{
			foreach (var cell in Children.OfType<StatsTableCellViewLogical>().Where(x => !IsShownAfterFold(x.Cell)).ToList())
			{
				RemoveLogicalChild(cell);
				removedDueToFold.Add(cell);
			}
			RequiresUpdate = true;
		}

		public void OnPlayerFoldRollback(PlayerDynamicDisplayData displayData)
		{
			this.displayData = displayData;
			removedDueToFold.Clear();
			UpdateShownCells();
			RequiresUpdate = true;
		}

		private void OnDisplayDataChanged(PlayerDynamicDisplayData displayData)
		{
			this.displayData = displayData;
			if (UpdateShownCells())
				RequiresUpdate = true;
		}

		private bool IsShown(StatsTableCellViewLogical cell) =>
			!removedDueToFold.Contains(cell) && (cell.Cell.DisplayOptions == null || !context.IsHud
				|| DisplayOptionsHelper.HitsDynamicOptions(cell.Cell.DisplayOptions, displayData));

		/// <summary>Makes the children the cells to show, in table order; true when that changed.</summary>
		private bool UpdateShownCells()
		{
			var shown = cells.Where(IsShown).ToList();
			if (shown.SequenceEqual(Children.OfType<StatsTableCellViewLogical>()))
				return false;
			foreach (var cell in Children.OfType<StatsTableCellViewLogical>().Except(shown).ToList())
				RemoveLogicalChild(cell);
			foreach (var cell in shown.Except(Children.OfType<StatsTableCellViewLogical>()).ToList())
				AddLogicalChild(cell);
			return true;
		}

		/// <summary>The shown cells as text, one "column; row: content" line each (for the log).</summary>
		public string GetCellsString()
		{
			var sb = new StringBuilder();
			foreach (var cell in Children.OfType<StatsTableCellViewLogical>())
				sb.AppendLine(cell.ToString());
			return sb.ToString();
		}
	}
}
