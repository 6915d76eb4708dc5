using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.Model;
using Border = System.Windows.Controls.Border;

namespace ZenreVex.DataView
{
	/// <summary>
	/// One cell of a stats table: a border at the cell's place in the grid around its content node.
	/// </summary>
	public class StatsTableCellViewLogical : BorderLogical
	{
		public readonly StatsTableCell Cell;

		public StatsTableCellViewLogical(StatsTableCell cell, FrameworkElementLogical content) : base(content)
		{
			Cell = cell;
			BorderOptions = cell.Border == null ? null
				: cell.Border.TemplateId != 0 ? cell.Border.TemplateId.GetEntity<TemplatedBorder>()?.BorderOptions
				: cell.Border.CustomValue;
			Background = cell.Background == null ? null
				: cell.Background.TemplateId != 0 ? cell.Background.TemplateId.GetEntity<TemplatedBackground>()?.Background
				: cell.Background.CustomValue?.Background;
		}

		public override FrameworkElement GetRootView()
		{
			var border = (Border)base.GetRootView();
			border.Padding = Cell.Padding?.ToThickness() ?? new Thickness();
			// The cell keeps its own edge widths (an edge inside a bordered selection is 0).
			border.BorderThickness = Cell.BorderThickness?.ToThickness() ?? new Thickness();
			border.HorizontalAlignment = HorizontalAlignment.Stretch;
			border.VerticalAlignment = VerticalAlignment.Stretch;
			Grid.SetColumn(border, Cell.Column);
			Grid.SetRow(border, Cell.Row);
			Grid.SetColumnSpan(border, System.Math.Max(1, Cell.ColumnSpan));
			Grid.SetRowSpan(border, System.Math.Max(1, Cell.RowSpan));
			return border;
		}

		public override FrameworkElement UpdateRootView(FrameworkElement rootView) => rootView;

		public override string ToString() => $"{Cell}: {FirstChild}";
	}
}
