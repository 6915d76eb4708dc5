using ZenreVex.ParseAndProcess;
using ZenreVex.Replayer.Helpers;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Which hands the replayer's list keeps: by the hero's voluntary play and result, showdown
    /// and the final pot in big blinds; an unset condition passes every hand.
    /// </summary>
    public class ReplayerHandListFilter
    {
        public string Heroname;
        public bool? HeroDidVpip;
        public bool? HeroWon;
        public bool? HasShowdown;
        public double MinPotInBB;

        public bool Hits(Hand hand)
        {
            ReplayerHandListItem item = ReplayerHandListItemHelper.Convert(hand, Heroname ?? hand.Heroname);
            return (HeroDidVpip == null || item.HeroDidVpip == HeroDidVpip)
                && (HeroWon == null || item.HeroAmountWon > 0 == HeroWon)
                && (HasShowdown == null || item.HasShowdown == HasShowdown)
                && (hand.BBAmount <= 0 || item.FinalPot / hand.BBAmount >= MinPotInBB);
        }
    }
}
