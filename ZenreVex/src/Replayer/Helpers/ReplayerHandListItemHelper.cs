/*
 * Builds replayer list rows from parsed hands, copying the pot, showdown flag and the hero's
 * result onto each row. The sequence overload maps each hand through the single-hand overload.
 * Because it uses Select, rows are created only when the result is enumerated, and they are
 * created again on each enumeration.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer.Helpers
{
    public class ReplayerHandListItemHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<ReplayerHandListItem> Convert(IEnumerable<Hand> hands, string heroname)
        {
            return hands.Select(x => Convert(x, heroname));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReplayerHandListItem Convert(Hand hand, string heroname)
        {
            var handListItem = new ReplayerHandListItem();

            var heroPlayerInHand = hand.FindPlayer(heroname);
            // If the hero name is not found in the hand, both hero fields keep whatever the row's
            // constructor gave them.
            if (heroPlayerInHand != null)
            {
                handListItem.HeroDidVpip = heroPlayerInHand.DidVpip;

                // The amount won is copied only when DidVpip is true, so in other hands
                // HeroAmountWon stays unset even if the hero won chips.
                if (heroPlayerInHand.DidVpip)
                    handListItem.HeroAmountWon = heroPlayerInHand.AmountWonInHand;
            }

            handListItem.Hand = hand;
            handListItem.FinalPot = hand.FinalPotSize;
            handListItem.HasShowdown = hand.HasShowDown;

            return handListItem;
        }
    }
}
