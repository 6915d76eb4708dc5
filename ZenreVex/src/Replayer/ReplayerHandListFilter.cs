using ZenreVex.ParseAndProcess;
using ZenreVex.Replayer.Helpers;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Which hands the replayer's list keeps: by the hero's voluntary play and showdown; an unset
    /// condition passes every hand.
    /// </summary>
    public class ReplayerHandListFilter
    {
        public bool? HeroDidVpip;
        public bool? HasShowdown;

        public bool Hits(Hand hand)
        {
            ReplayerHandListItem item = ReplayerHandListItemHelper.Convert(hand, hand.Heroname);
            return (HeroDidVpip == null || item.HeroDidVpip == HeroDidVpip)
                && (HasShowdown == null || item.HasShowdown == HasShowdown);
        }
    }
}
