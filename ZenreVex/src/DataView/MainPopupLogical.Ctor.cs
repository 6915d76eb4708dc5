using Common;
using ZenreVex.Import;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public partial class MainPopupLogical
    {
        /// <summary>
        /// Hands that auto import brings are heard while the popup lives (a weak subscription:
        /// it ends with the popup's tree), so the player's popup refreshes with them. The base
        /// makes a page node per stat page of the profile's popup.
        /// </summary>
        public MainPopupLogical(StatisticsViewData data, StatisticsViewContext context, PopupProfile profile)
            : base(profile.Popup, data, context)
        {
            Data = data;
            Context = context;
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(Session_HandDetected);
        }
    }
}
