using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Starts the HUD: registers the table finder (Hand.InitTableHwnd fetches IFindTable) and the
    /// builder of PartyPoker hands from the caption messages (IDynamicHandHelper, for MainWindow).
    /// Runs after DatabaseModule, which registers IRegHelper. Also registers the per-table statistics
    /// (TablesPsdCache, fed by the statistics that auto-imported hands change), the profiles' popup
    /// layouts (HudProfileProxyProvider) and PreflopChartsDetectionManager.
    /// </summary>
    public class HudModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance<IFindTable>(new FindTableHelper());
            Workflow.RegisterInstance<IDynamicHandHelper>(new DynamicHandHelperPartyCaption(
                HeronameProviderFactory.GetHeronameProvider(Rooms.PartyPoker), Workflow.Get<IRegHelper>()));
            var tablesPsdCache = new TablesPsdCache();
            Workflow.RegisterInstance(tablesPsdCache);
            Workflow.EventAggregator.GetEvent<PsdChanged>().Subscribe(tablesPsdCache.OnPsdChanged);
            Workflow.RegisterInstance(new HudProfileProxyProvider());
            Workflow.RegisterInstance(new PreflopChartsDetectionManager());
            LogSessions.Hud.LogMessage("HUD module initialized");
        }
    }
}
