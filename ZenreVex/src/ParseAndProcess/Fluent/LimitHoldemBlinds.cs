/*
 * Carries the small blind, big blind and big bet amounts for limit hold'em.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.ParseAndProcess.Fluent
{
    public class LimitHoldemBlinds
    {
        public double SbAmount;

        public double BbAmount;

        public double BigBetAmount;
    }
}
