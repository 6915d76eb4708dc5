using System;
using System.Linq;

namespace ZenreVex.Live.Entities
{
    /// <summary>
    /// The pot of a live hand: PotInCenter holds what earlier streets, antes and dead blinds put
    /// in the middle, and TotalPot adds the bets still in front of the players.
    /// </summary>
    public class PotStateLive
    {
        public double TotalPot;
        public double PotInCenter;

        private double BetsInFront => TotalPot - PotInCenter;

        /// <summary>
        /// The pot right after the forced bets, built like the players' initial states: antes
        /// and dead small blinds in the middle, blinds and straddle in front.
        /// </summary>
        public static PotStateLive FromHandFrame(HandFrame handFrame)
        {
            var handInfo = handFrame.HandInfo;
            var initialStates = handFrame.PlayerFrames.Select(x => PlayerStateLive.FromInitialPlayerFrame(x, handInfo)).ToList();
            var totalPot = initialStates.Sum(x => x.PlayerInfo.InitialStacksize - x.Stacksize);

            return new PotStateLive
            {
                TotalPot = totalPot,
                PotInCenter = totalPot - initialStates.Sum(x => x.BetAmount)
            };
        }

        /// <summary>
        /// Takes the sum of the bets in front of the players after an action. Within a street
        /// that sum only grows; when it is smaller, a deal has swept the earlier bets into the
        /// middle.
        /// </summary>
        public void HandlePotInCenterChanged(double betsInFront)
        {
            if (betsInFront < BetsInFront - 1e-05)
                PotInCenter = TotalPot;

            TotalPot = PotInCenter + betsInFront;
        }
    }
}
