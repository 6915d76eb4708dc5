/*
 * Builds limit hold'em blind amounts from the small and big bet sizes.
 */
using Common;
using System.Runtime.CompilerServices;

namespace ZenreVex.ParseAndProcess.Fluent
{
    public class LimitHoldemBlindsHelper
    {
        /// <summary>
        /// The big bet is copied straight through, and the small bet becomes the big blind. The
        /// small blind comes from a fixed table of five small-bet sizes, matched with IsAlmostEqual
        /// rather than ==. For example, 0.25 gives 0.1 and 25.0 gives 10.0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LimitHoldemBlinds GetBlinds(double bigBet, double smallBet)
        {
            LimitHoldemBlinds result = new LimitHoldemBlinds
            {
                BigBetAmount = bigBet
            };
            result.BbAmount = smallBet;
            if (smallBet.IsAlmostEqual(0.05))
            {
                result.SbAmount = 0.02;
            }
            else if (smallBet.IsAlmostEqual(0.25))
            {
                result.SbAmount = 0.1;
            }
            else if (smallBet.IsAlmostEqual(3.0))
            {
                result.SbAmount = 1;
            }
            else if (smallBet.IsAlmostEqual(5.0))
            {
                result.SbAmount = 2;
            }
            else if (smallBet.IsAlmostEqual(25.0))
            {
                result.SbAmount = 10.0;
            }
            else
            {
                // Any size that is not in the table gets half the small bet, passed through
                // RoundDeviation. For example, a small bet of 10 becomes 10 / 2.0 = 5 before that
                // call.
                result.SbAmount = ZenreVex.Common.DoubleExtensions.RoundDeviation(smallBet / 2.0);
            }

            return result;
        }
    }
}
