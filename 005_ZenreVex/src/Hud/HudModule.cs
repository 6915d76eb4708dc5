using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Starts the HUD: registers the table finder (Hand.InitTableHwnd fetches IFindTable) and the
    /// builder of PartyPoker hands from the caption messages (IDynamicHandHelper, for MainWindow).
    /// Runs after DatabaseModule, which registers IRegHelper.
    /// </summary>
    public class HudModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance<IFindTable>(new FindTableHelper());
            Workflow.RegisterInstance<IDynamicHandHelper>(new DynamicHandHelperPartyCaption(
                HeronameProviderFactory.GetHeronameProvider(Rooms.PartyPoker), Workflow.Get<IRegHelper>()));
            LogSessions.Hud.LogMessage("HUD module initialized");
        }
    }
}
