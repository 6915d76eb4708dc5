/*
 * Shows a player's stack size in big blinds as a stat cell and keeps it current. The constructor
 * renders once and then subscribes to the stack-size aggregator for the player. Each change
 * rebuilds the data and re-runs Update.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using Common;

namespace ZenreVex.DataView
{
    public class StacksizeViewLogical : SystemStatViewLogical
    {
        private readonly SystemStatCellContent statCellContent;
        private readonly StatisticsViewContext context;

        public StacksizeViewLogical(SystemStatCellContent statCellContent, StatisticsViewData data,
            StatisticsViewContext context)
        {
            this.statCellContent = statCellContent;
            this.context = context;
            Update(statCellContent, data, context);
            // When the context has no aggregator the subscription is skipped, and the cell stays
            // at its first value.
            context.PlayerStacksizeDataChangedEventAggregator?.Subscribe(data.Player, UpdateStacksizeInBbDependingOfPlayer);
        }

        private void UpdateStacksizeInBbDependingOfPlayer(PlayerInHand player)
        {
            var oldStackValueString = StatValueString;
            // The new data holds only the changed player and the old alias key, so other fields of
            // the previous data are dropped.
            this.Data = new StatisticsViewData
            {
                PlayerInHand = player,
                PlayerAliasKey = this.Data.PlayerAliasKey
            };
            Update(this.statCellContent, this.Data, this.context);
            // Requests a redraw only when the displayed text actually changed.
            this.RequiresUpdate = oldStackValueString != this.StatValueString;
        }

        public override double? GetValue(StatisticsViewData data, StatisticsViewContext context)
        {
            return data.PlayerInHand == null
                ? (double?) null
                : Math.Max(0, data.PlayerInHand.StacksizeInBBDynamic);
        }

        public override string GetStatValueString(StatisticsViewData data, StatisticsViewContext context)
        {
            double? val = GetValue(data, context);
            if (val.HasValue)
            {
                // Negative values show as 0. Values above 10 are rounded to whole numbers and
                // others to one decimal, so 23.4 gives 23 and 7.44 gives 7.4. Invariant culture
                // keeps the dot as the separator.
                val = Math.Max(0, val.Value);
                return (val.Value > 10
                    ? val.Value.Rounded(0)
                    : val.Value.Rounded(1)).ToString(CultureInfo.InvariantCulture);
            }

            return "--";
        }

        public override string StatName => "Stack size in big blinds";
    }
}
