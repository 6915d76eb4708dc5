using ZenreVex.Model;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Told by the HUD menu's switch dialog which HUD profile or game type the user chose for a table.
    /// </summary>
    public interface ISwitchProfileDialogObserver
    {
        void OnProfileSwitched(GameTypeOption gameType, int profileId);
        void OnGameTypeSwitched(GameTypeOption gameType, int profileId);
    }
}
