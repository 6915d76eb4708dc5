using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.HandList
{
    public static class FocusedPlayerProviderFactory
    {
        /// <summary>
        /// In the hero's statistics mode the hero, for an alias any of its players, else the
        /// player whose statistics are shown.
        /// </summary>
        public static IFocusedPlayerProvider FromContext(StatisticsViewData data, StatisticsViewContext context)
        {
            if (context.IsHerosStatisticsMode)
                return new NicknameFocusedPlayerProvider(context.HeroPlayer.Nickname);
            if (data.PlayerAliasKey.IsAlias)
                return new PlayerAliasKeyFocusedPlayerProvider(data.PlayerAliasKey);
            return new NicknameFocusedPlayerProvider(data.Player.Nickname);
        }
    }

    /// <summary>The hand's player with this nickname.</summary>
    public class NicknameFocusedPlayerProvider : IFocusedPlayerProvider
    {
        private readonly string nickname;

        public NicknameFocusedPlayerProvider(string nickname)
        {
            this.nickname = nickname;
        }

        public PlayerInHand GetFocusedPlayer(Hand hand) => hand.FindPlayer(nickname);
    }
}
