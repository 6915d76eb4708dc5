/*
 * Stack-size cell variant that shows the player's effective stack in big blinds, and reuses the
 * base formatting, which clamps at 0 and shows "--" when there is no player.
 */
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class EffStacksizeViewLogical : StacksizeViewLogical
    {
        public EffStacksizeViewLogical(SystemStatCellContent statCellContent, StatisticsViewData data,
            StatisticsViewContext context) : base(statCellContent, data, context)
        {
        }

        public override double? GetValue(StatisticsViewData data, StatisticsViewContext context)
        {
            return data.PlayerInHand?.EffStacksizeInBBDynamic;
        }

        public override string StatName => "Effective stack size in big blinds";
    }
}
