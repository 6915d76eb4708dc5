/*
 * Base for a stat cell shown as a TextBlock, where subclasses supply the numeric value, its
 * display text and a name. Update stores the inputs, clones the font, computes the text and may
 * recolor it from color ranges. GetRootView builds the TextBlock through UpdateRootView and adds
 * line height and a tooltip. Update must run first, because both view methods read Font and
 * StatValueString.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.Model;
using Common;

namespace ZenreVex.DataView
{
    public abstract class SystemStatViewLogical : FrameworkElementLogical
    {
        private SystemStatCellContent StatCellContent;
        protected StatisticsViewData Data;
        private StatisticsViewContext StatisticsViewContext;
        public FontOptions Font;
        public string StatValueString;
        public abstract double? GetValue(StatisticsViewData data, StatisticsViewContext context);

        public abstract string GetStatValueString(StatisticsViewData data, StatisticsViewContext context);

        public abstract string StatName { get; }

        public void Update(SystemStatCellContent statCellContent, StatisticsViewData  data, StatisticsViewContext context)
        {
            this.StatCellContent = statCellContent;
            this.
                Data = data;
            this.StatisticsViewContext = context;

            // Recoloring below writes to this cloned font, not to statCellContent.FontOptions.
            this.Font = (statCellContent.FontOptions ?? FontOptions.Default).Clone();

            this.StatValueString = GetStatValueString(data, context);

            if (statCellContent.ColorRanges != null && statCellContent.ColorRanges.Count > 0)
            {
                // With restrictions applied, ranges that depend on another stat are skipped and
                // the configured color stays.
                if (statCellContent.ColorRangesDependancyId != 0 && context.IsRestrictionsApplied)
                {
                    return;
                }
                // Under restrictions only the first two ranges count. The value is this stat's
                // own, or the dependency stat's value when an id is set. A null color keeps the
                // current foreground.
                this.Font.Foreground = ColorRangesHelper.GetColor((context.IsRestrictionsApplied ? this.StatCellContent.ColorRanges.Take(2).ToList():this.StatCellContent.ColorRanges), 
                    statCellContent.ColorRangesDependancyId == 0 ? 
                    GetValue(Data, StatisticsViewContext) : 
                    (this.Data.GameTypeStatData?.GetStatData(statCellContent.ColorRangesDependancyId)?.StatValueDouble())) ?? this.Font.Foreground;
            }
        }

        public override FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            var textBlockView = (TextBlock)rootView;
            textBlockView.Inlines.Clear();
            textBlockView.Text = this.StatValueString;

            textBlockView.WithFontOptions(this.Font);
            
            textBlockView.Foreground = (textBlockView.Foreground?.ToString() ??
                                       FontOptions.Default.Foreground).ToBrush();

            return textBlockView;
        }

        public override FrameworkElement GetRootView()
        {
            TextBlock textBlock = new TextBlock();
            this.UpdateRootView(textBlock);
            // With BlockLineHeight stacking, each line is exactly FontSize tall.
            textBlock.LineHeight = this.Font.FontSize;
            textBlock.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
            textBlock.ToolTip = this.StatName;
            return this.SetProperties(textBlock);
        }
    }
}
