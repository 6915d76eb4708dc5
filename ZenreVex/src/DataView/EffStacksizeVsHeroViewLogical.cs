/*
 * Stack-size cell variant that shows the effective stack against the hero's stack in big blinds,
 * and shows "--" on the hero's own row or when that value is absent.
 */
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class EffStacksizeVsHeroViewLogical : StacksizeViewLogical
    {
        public EffStacksizeVsHeroViewLogical(SystemStatCellContent statCellContent, StatisticsViewData data,
            StatisticsViewContext context) : base(statCellContent, data, context)
        {
        }

        public override double? GetValue(StatisticsViewData data, StatisticsViewContext context)
        {
            return data.PlayerInHand?.EffStacksizeVsHeroInBBDynamic;
        }

        public override string GetStatValueString(StatisticsViewData data, StatisticsViewContext context)
        {
            var x = data.PlayerInHand;
            // A known player with no value shows "--". With no player at all, the base formatting
            // also yields "--", because GetValue returns null.
            if (x != null && x.EffStacksizeVsHeroInBBDynamic == null)
            {
                return "--";
            }
            return x != null && x.IsHero ? "--" : base.GetStatValueString(data, context);
        }

        public override string StatName => "Effective stack size vs. Hero's stack in big blinds";
    }
}
