/*
 * Computes an expression stat for a statistics cell and shows it as text, with its foreground
 * colour chosen from the cell's colour ranges. The constructor takes the cell's alignment and runs
 * Update, which evaluates the expression against the user's game-type stat data, formats or hides
 * the result, and colours it. OnColoraDependancyFilterDataChanged recolours from the dependency
 * stat and sets RequiresUpdate. GetRootView builds the TextBlock that shows the text, with the
 * stat's name as tooltip.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Statistic;

namespace ZenreVex.DataView
{
    public class ExpressionStatCellContentViewLogical : TextBlockLogical
    {
        private readonly StatCellContent<ExpressionStat> m_statCellContent;
        private readonly StatisticsViewData m_userData;
        private readonly StatisticsViewContext m_viewContext;
        private double? m_minColorValueInfinity;
        private ExpressionStat m_entity;

        public ExpressionStatCellContentViewLogical(StatCellContent<ExpressionStat> statCellContent, StatisticsViewData userData, StatisticsViewContext viewContext)
        {
            m_statCellContent = statCellContent;
            m_userData = userData;
            m_viewContext = viewContext;
            HorizontalAlignment = statCellContent.HorizontalAlignment;
            VerticalAlignment = statCellContent.VerticalAlignment;
            Update();
        }

        public void OnColoraDependancyFilterDataChanged()
        {
            // These cases are coloured in Update from the cell's own value, so the dependency stat
            // is not used here.
            if (m_viewContext.IsRestrictionsApplied || m_statCellContent.ColorRangesDependancyId == StatType.ST_CategoryDummy)
            {
                return;
            }

            string color = ColorRangesHelper.GetColor(m_statCellContent.ColorRanges, m_userData.GameTypeStatData?.GetStatData(m_statCellContent.ColorRangesDependancyId)?.StatValueDouble())
                           ?? FontOptions.Foreground;
            // Returns when the colour is unchanged or absent, so RequiresUpdate is only set on a
            // real change.
            if (color == null || color == FontOptions.Foreground)
            {
                return;
            }

            FontOptions.Foreground = color;
            RequiresUpdate = true;
        }

        public void Update()
        {
            // Works on the result of Clone, not on the cell's own options object, because later
            // steps change Foreground.
            FontOptions = (m_statCellContent.FontOptions ?? FontOptions.Default).Clone();
            m_entity = m_statCellContent.EntityId.GetEntity<ExpressionStat>();
            object o = m_entity == null
                ? null
                : ExpressionHelper.TryEvaluate(m_entity.Expression,
                                               m_userData.GameTypeStatData);

            // A missing entity, a failed evaluation or NaN all count as unavailable and show "--".
            bool isUnavailable = o == null || double.IsNaN(Convert.ToDouble(o, CultureInfo.InvariantCulture));

            // With restrictions applied, values that depend on board or hole-card data are hidden
            // even when they evaluate.
            if (!isUnavailable && m_viewContext.IsRestrictionsApplied && m_entity != null)
            {
                if (m_entity.DependsOnBoard() ||
                    m_entity.DependsOnHoleCardsPs())
                {
                    isUnavailable = true;
                }
            }

            // A locked stat from a pack that is not purchased also shows "--".
            if (isUnavailable || (m_entity != null && m_entity.IsLocked && m_viewContext.IsPackPurchased(m_entity.PackId) == false))
            {
                Text = "--";
            }
            else
            {
                double v = Convert.ToDouble(o, CultureInfo.InvariantCulture);

                // Values within 1e-06 of 100 show as 99 when the option is set, e.g. 99.9999995
                // becomes 99.
                if (ConfigDataViewGeneral.I.Display99InsteadOf100 && v.IsAlmostEqual(100.0, 1e-06))
                {
                    v = 99.0;
                }

                // Infinity is tested on the raw result, not on the adjusted v.
                if (double.IsInfinity(Convert.ToDouble(o, CultureInfo.InvariantCulture)))
                {
                    Text = "∞";
                }
                else
                {
                    // Below the threshold v keeps one decimal, e.g. 3.456 gives "3.5"; otherwise
                    // it is rounded to an integer with the default to-even rounding, so 12.5 gives
                    // "12" and 12.6 gives "13".
                    Text = StatValueHelper.AddPrecedingZeroIfNeeded(v < ConfigDataViewGeneral.I.MaxValueToDisplayOneDecimal 
                                                                        ? Math.Round(v,1).ToString(CultureInfo.InvariantCulture) 
                                                                        : Math.Round(v).ToString(CultureInfo.InvariantCulture), 
                                                                    m_viewContext);
                    // Above 1000 the text is replaced by big-number formatting of v cut to an int.
                    if (v > 1000)
                    {
                        Text = BigNumberHelper.GetFormatted((int) v);
                    }

                    if (m_statCellContent.ColorRanges != null && m_statCellContent.ColorRanges.Count > 0)
                    {
                        FontOptions.Foreground = ColorRangesHelper.GetColor(m_statCellContent.ColorRanges,
                                                                            Convert.ToDouble(o, CultureInfo.InvariantCulture))
                                                 ?? FontOptions.Foreground;
                    }
                }
            }

            // Without colour ranges the foreground stays as set above.
            if (m_statCellContent.ColorRanges == null ||
                m_statCellContent.ColorRanges.Count <= 0)
            {
                return;
            }

            // Under restrictions or with the dummy dependency the colour follows this stat's own
            // value, with 0 when there is none; otherwise it follows the dependency stat's value,
            // which can be null.
            double? minValue = m_viewContext.IsRestrictionsApplied || m_statCellContent.ColorRangesDependancyId == StatType.ST_CategoryDummy
                                   ? Convert.ToDouble(o ?? 0, CultureInfo.InvariantCulture)
                                   : m_userData.GameTypeStatData?.GetStatData(m_statCellContent.ColorRangesDependancyId)?.StatValueDouble();
            // Overrides the colour set above; under restrictions only the first two ranges are
            // used. A null result keeps the current foreground.
            FontOptions.Foreground = ColorRangesHelper.GetColor(m_viewContext.IsRestrictionsApplied
                                                                    ? m_statCellContent.ColorRanges.Take(2).ToList()
                                                                    : m_statCellContent.ColorRanges,
                                                                minValue) ?? FontOptions.Foreground;
        }

        public override FrameworkElement GetRootView()
        {
            TextBlock tbl = base.GetRootView().Cast<TextBlock>();
            // Falls back to a message with the entity id when the stat is missing.
            tbl.ToolTip = m_entity?.Name ?? $"Expression stat not found ({m_statCellContent.EntityId})";
            tbl.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
            // With BlockLineHeight each line is exactly the font size tall.
            tbl.LineHeight = tbl.FontSize;

            return SetProperties(tbl);
        }

        public override string ToString()
        {
            return $"{Text} [ES: {m_entity?.Name}]";
        }
    }
}
