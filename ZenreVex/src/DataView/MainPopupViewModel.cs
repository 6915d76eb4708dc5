using Common;
using ZenreVex.Common;
using ZenreVex.Hud;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The main popup of a player: its data and context, and the choice of game type and popup
    /// profile; a choice reopens the popup with it, at the same place.
    /// </summary>
    public class MainPopupViewModel : ObservableObject, ISwitchProfileDialogObserver
    {
        public StatisticsViewData Data { get; }

        public StatisticsViewContext Context { get; }

        public PlayerAliasKey PlayerAliasKey => Data.PlayerAliasKey;

        public SwitchGametypeProfileDialogViewModel<PopupProfile> SwitchDialog { get; }

        public MainPopupViewModel(StatisticsViewData data, StatisticsViewContext context)
        {
            Data = data;
            Context = context;
            SwitchDialog = new SwitchGametypeProfileDialogViewModel<PopupProfile>(data.GameTypeOption, context.PopupProfile?.Id ?? 0, this);
        }

        public void OnProfileSwitched(GameTypeOption gameType, int profileId)
        {
            StatisticsPopupService.ReopenMainPopup(this, gameType, profileId, Context.IsHerosStatisticsMode);
        }

        public void OnGameTypeSwitched(GameTypeOption gameType, int profileId)
        {
            StatisticsPopupService.ReopenMainPopup(this, gameType, profileId, Context.IsHerosStatisticsMode);
        }
    }
}
