using Common;
using ZenreVex.Common;
using ZenreVex.Database;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Registers what the statistics views (HUD cells, popups, hand lists) fetch from Workflow and
    /// nobody else provides. Runs after DatabaseModule (PlayerNotesProvider, AliasPsdCache,
    /// PlayersBaseStatsRepository, PlayersRepository; BadgesCache's loader takes the caches at its
    /// first use) and before HudModule (TablesPsdCache, PreflopChartsDetectionManager), whose
    /// registrations the views use as well.
    /// </summary>
    public class DataViewModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance(new BadgesCache());
            Workflow.RegisterInstance(new ImageCache());
            Workflow.RegisterInstance<IProfileForGametypeProvider>(new ProfileForGametypeProvider());
            Workflow.RegisterInstance<IShowHandHistoryService>(new ShowHandHistoryService());
            Workflow.RegisterInstance<IUncheckedHandsService>(new UncheckedHandsService());
            LogSessions.Main.LogMessage("DataView module initialized");
        }
    }
}
