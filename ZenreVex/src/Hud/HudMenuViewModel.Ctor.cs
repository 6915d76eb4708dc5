using System;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;

namespace ZenreVex.Hud
{
    public partial class HudMenuViewModel
    {
        /// <summary>
        /// The toggles start from the saved settings (the fields, so that nothing is saved now);
        /// the switch dialog starts with the table's game type and HUD profile.
        /// </summary>
        public HudMenuViewModel(GameTypeOption gameType, int hudProfileId, ISwitchProfileDialogObserver switchProfileDialogObserver, IntPtr tableHwnd)
        {
            TableHwnd = tableHwnd;
            _isPopupsDisabled = ConfigHudGeneral.I.DisablePopups;
            _isHudLocked = ConfigHudGeneral.I.IsHudLocked;
            _switchDialog = new SwitchGametypeProfileDialogViewModel<HudProfile>(gameType, hudProfileId, switchProfileDialogObserver);
        }
    }
}
