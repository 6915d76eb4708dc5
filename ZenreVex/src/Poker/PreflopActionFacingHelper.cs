/*
 * Classifies the preflop actions before a player, given as a string of action letters, into a
 * PreflopActionFacing category. It also exposes every category except Other as a list built once
 * in the static constructor. The string is normalised step by step: folds are removed, all-check
 * strings are tested, and then checks are treated as calls before the rest is matched against
 * fixed shapes.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;


namespace ZenreVex.Poker
{
    public static class PreflopActionFacingHelper
    {
        public static readonly System.Collections.Generic.List<PreflopActionFacing> AllPreflopActionFacingExceptOther;


        static PreflopActionFacingHelper()
        {
            AllPreflopActionFacingExceptOther = EnumHelper.GetValues<PreflopActionFacing>().NotEqual(PreflopActionFacing.Other).ToList();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PreflopActionFacing ActionStampToPreflopActionFacing(string actionStamp)
        {
            // Empty, whitespace-only or all-'F' input means nobody has acted into the pot, e.g.
            // "FFF" gives Unopened.
            if (string.IsNullOrWhiteSpace(actionStamp) || actionStamp.CountOf('F') == actionStamp.Length)
            {
                return PreflopActionFacing.Unopened;
            }
            actionStamp = actionStamp.Remove("F");

            // After folds are stripped, a string of only checks, e.g. "FX" becoming "X", gives
            // BlindPostersOutOfQueue.
            if (actionStamp.CountOf('X') == actionStamp.Length)
            {
                return PreflopActionFacing.BlindPostersOutOfQueue;
            }

            if (actionStamp == "C")
            {
                return PreflopActionFacing.OneLimper;
            }

            // From here a check counts as a call, so "CX" becomes "CC" and is classified as
            // TwoOrMoreLimpers.
            actionStamp = actionStamp.Replace("X", "C");

            if (actionStamp.CountOf('C') == actionStamp.Length)
            {
                return PreflopActionFacing.TwoOrMoreLimpers;
            }

            switch (actionStamp)
            {
                case "R":
                    return PreflopActionFacing.OneRaise;
                
                case "RC":
                    return PreflopActionFacing.RaiseAndOneCall;

                case "RR":
                    return PreflopActionFacing.TwoRaises;
            }

            // A raise followed only by calls, e.g. "RCC" or "RXC", gives RaiseAndTwoOrMoreCalls;
            // "RC" was matched above, and shapes such as "RRC" or "CR" fall through to Other.
            if (actionStamp.StartsWith("R") && actionStamp.CountOf('C') == actionStamp.Length - 1)
            {
                return PreflopActionFacing.RaiseAndTwoOrMoreCalls;
            }

            return PreflopActionFacing.Other;
        }
    }
}
