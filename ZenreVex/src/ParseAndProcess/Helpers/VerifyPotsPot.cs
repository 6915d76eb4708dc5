/*
 * For PokerMaster hands only, checks that the players' winnings sum to minus the rake within
 * 1e-06; e.g. a rake of 0.5 needs net winnings totalling -0.5.
 */
using Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public class VerifyPotsPot:IVerifyHand
    {
        public void Verify(Hand hand)
        {
            if (hand.Room != Rooms.PokerMaster)
            {
                return;
            }

            var amoutWon = 0.0;
            foreach (var player in hand.Players)
            {
                amoutWon += player.AmountWonInHand;
            }


            if (!amoutWon.IsAlmostEqual(-hand.Rake, 1e-06))
            {
                throw new InvalidHandDataException($"The sum of amounts won should be {-hand.Rake} but was {amoutWon}");
            }
        }
    }
}
