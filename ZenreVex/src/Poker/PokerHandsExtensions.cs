/*
 * Gives PokerHands values named comparison methods that use the type's own less-than and
 * greater-or-equal operators, so the hand ordering comes entirely from those operators.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
    public static class PokerHandsExtensions
    {
        /// <summary>The less then.</summary> 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool LessThen(this PokerHands hand, PokerHands handToCompare)
        {
            return hand < handToCompare;
        }

        /// <summary>The more or equal than.</summary> 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool MoreOrEqualThen(this PokerHands hand, PokerHands handToCompare)
        {
            return hand >= handToCompare;
        }
    }
}
