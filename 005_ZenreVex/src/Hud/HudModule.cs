using ZenreVex.Common;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Starts the HUD. What its callers fetch from Workflow (IFindTable through FindTableHelper,
    /// HudProfileProxyProvider) is not in the build yet; the issue that brings the HUD part (src/Hud)
    /// in completes this module.
    /// </summary>
    public class HudModule
    {
        public void Initialize()
        {
            LogSessions.Hud.LogMessage("HUD module initialized");
        }
    }
}
