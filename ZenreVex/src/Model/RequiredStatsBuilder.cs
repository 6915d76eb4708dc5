/*
 * Maps each RequiredStats value to a StatBuilder chain for a steal spot: the villain raises from
 * BTN as the first non-fold action, and the player folds, calls or raises from SB or BB. Values
 * without a case throw.
 */
using System;

namespace ZenreVex.Model
{
    public class RequiredStatsBuilder
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static StatBuilder Build(RequiredStats stat)
        {
            switch (stat)
            {
                // All six cases share the same prefix from Create(null) and differ only in the
                // last two links, the player action and the blind.
                case RequiredStats.FoldToStealBBvsBTN: return StatBuilder.Create(null).VillainRaises.FirstNonFoldAction.FromBTN.PlayerFolds.FromBB;
                case RequiredStats.FoldToStealSBvsBTN: return StatBuilder.Create(null).VillainRaises.FirstNonFoldAction.FromBTN.PlayerFolds.FromSB;
                case RequiredStats.CallToStealBBvsBTN: return StatBuilder.Create(null).VillainRaises.FirstNonFoldAction.FromBTN.PlayerCalls.FromBB;
                case RequiredStats.CallToStealSBvsBTN: return StatBuilder.Create(null).VillainRaises.FirstNonFoldAction.FromBTN.PlayerCalls.FromSB;
                case RequiredStats.RaiseToStealBBvsBTN: return StatBuilder.Create(null).VillainRaises.FirstNonFoldAction.FromBTN.PlayerRaises.FromBB;
                case RequiredStats.RaiseToStealSBvsBTN: return StatBuilder.Create(null).VillainRaises.FirstNonFoldAction.FromBTN.PlayerRaises.FromSB;
            }

            // Reached by any value without a case above, including integers cast to RequiredStats
            // that name no member.
            throw new NotImplementedException($"Building required stat {stat} is not implemented");
        }
    }
}
