using System.Windows;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>Marks a window as a player's main stats popup, so that it can be found again.</summary>
    public static class PopupHelper
    {
        /// <summary>
        /// False by default. Set on a window to mark it as a main popup.
        /// </summary>
        public static readonly DependencyProperty IsMainPopupProperty = DependencyProperty.RegisterAttached(
            "IsMainPopup", typeof(bool), typeof(PopupHelper), new PropertyMetadata(false));

        /// <summary>
        /// Windows where this is never set return default(PlayerAliasKey).
        /// </summary>
        public static readonly DependencyProperty PlayerAliasKeyProperty = DependencyProperty.RegisterAttached(
            "PlayerAliasKey", typeof(PlayerAliasKey), typeof(PopupHelper), new PropertyMetadata(default(PlayerAliasKey)));

        public static bool GetIsMainPopup(DependencyObject obj) => (bool)obj.GetValue(IsMainPopupProperty);

        public static void SetIsMainPopup(DependencyObject obj, bool value) => obj.SetValue(IsMainPopupProperty, value);

        public static PlayerAliasKey GetPlayerAliasKey(DependencyObject obj) => (PlayerAliasKey)obj.GetValue(PlayerAliasKeyProperty);

        public static void SetPlayerAliasKey(DependencyObject obj, PlayerAliasKey value) => obj.SetValue(PlayerAliasKeyProperty, value);
    }
}
