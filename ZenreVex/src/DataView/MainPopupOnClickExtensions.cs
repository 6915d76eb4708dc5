using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public static class MainPopupOnClickExtensions
    {
        /// <summary>
        /// A left click on the window (not a drag) opens the player's main popup, with a copy of
        /// the context (ShowMainPopup changes the one it gets). The click stays unhandled, so a
        /// close-on-click added after this closes the window as well.
        /// </summary>
        public static T ToOpenMainPopupOnClickWithoutMove<T>(this T wnd, PlayerAliasKey playerAliasKey, GameTypeOption gameType,
            StatisticsViewContext context, Hand currentHand) where T : Window
        {
            WindowAttachedProperties.OnClick(wnd, MouseButton.Left, () =>
            {
                StatisticsPopupService.ShowMainPopup(playerAliasKey, gameType, context.Clone(), currentHand);
                return false;
            });
            return wnd;
        }
    }
}
