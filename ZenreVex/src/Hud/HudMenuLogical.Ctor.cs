using Common;
using ZenreVex.DataView;

namespace ZenreVex.Hud
{
    public partial class HudMenuLogical
    {
        /// <param name="statisticsViewContext">the HUD's context; its TableHudManager gives the table area that deltas are relative to</param>
        public HudMenuLogical(StatisticsViewContext statisticsViewContext)
        {
            _statisticsViewContext = statisticsViewContext;
            // Held weakly by the aggregator: the subscription lasts as long as the HUD keeps the
            // menu. Menus publish from their drag handler, on the UI thread.
            Workflow.EventAggregator.GetEvent<HudMenuMoved>().Subscribe(OnHudMenuMoved);
        }
    }
}
