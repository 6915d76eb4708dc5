using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The popup layout (stat pages) of a HUD profile, for a HUD switched to that profile.
    /// </summary>
    public class HudProfileProxyProvider
    {
        public Popup GetProxy(int profileId) => profileId.GetEntity<HudProfile>()?.Popup;
    }
}
