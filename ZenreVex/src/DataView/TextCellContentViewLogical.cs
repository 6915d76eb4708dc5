/*
 * Shows a text cell as a TextBlock whose foreground can follow a stat value. The constructor
 * copies the cell's text, alignment and font options, then colors the text once if color ranges
 * and a nonzero dependency id are set. OnColorDependancyFilterDataChanged can be called again
 * later to recolor. GetRootView builds the TextBlock and links it back to this object.
 */
using ZenreVex.DataModel;
using ZenreVex.Model;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
	public class TextCellContentViewLogical : TextBlockLogical
	{
		private readonly TextCellContent _logical;
		protected readonly StatisticsViewData Data;
		protected readonly StatisticsViewContext Context;
		protected double Opacity;

		public TextCellContentViewLogical(TextCellContent logical, StatisticsViewData data, StatisticsViewContext context)
		{
			_logical = logical;
			Data = data;
			Context = context;
			Opacity = 1;
			Text = logical.Text;
			// Recoloring writes to this clone, not to the cell's options or the defaults.
			FontOptions = (logical.FontOptions ?? FontOptions.Default).Clone();
			HorizontalAlignment = logical.HorizontalAlignment;
			VerticalAlignment = logical.VerticalAlignment;
			if (logical.ColorRanges != null && logical.ColorRanges.Count > 0 && logical.ColorRangesDependancyId != 0)
				OnColorDependancyFilterDataChanged();
		}

		public void OnColorDependancyFilterDataChanged()
		{
			// A direct StatData takes priority over the game-type lookup by dependency id; if
			// neither exists, the color stays unchanged.
			var statData =
				Data.StatData ??
				 Data.GameTypeStatData?.GetStatData(_logical.ColorRangesDependancyId);

			if (statData != null)
			{
				// With no matching range the current foreground is kept, so no update is flagged.
				var color = ColorRangesHelper.GetColor(_logical.ColorRanges, statData.StatValueDouble()) ?? FontOptions.Foreground;
				if (color != FontOptions.Foreground)
				{
					FontOptions.Foreground = color;
					RequiresUpdate = true;
				}
			}
		}

		public override FrameworkElement GetRootView()
		{
			var control = base.GetRootView().Cast<TextBlock>();

			ManualTreeHelper.SetLogicalView(control, this);

			if (Opacity < 1)
				control.Opacity = Opacity;

			control.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
			// With block stacking, each line is exactly the font size tall, e.g. 12 for size 12.
			control.LineHeight = FontOptions.FontSize;
			RootView = control;

			return control;
		}

		public override string ToString()
		{
			return Text;
		}
	}
}
