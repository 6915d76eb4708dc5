/*
 * Converts compact action stamps, strings of single letters such as "RCR" or "XCF", into preflop
 * or postflop row enum values, action-type sequences and readable text. The two lookup tables take
 * stamps of at most three letters, so both conversion methods cut longer stamps to their first
 * three characters before looking them up. The StartsWith extensions compare rows by their enum
 * names, so a row matches any shorter row whose letters begin it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using JetBrains.Annotations;

namespace ZenreVex.Poker
{
    public static class ActionRowsHelper
    {
        /// <summary>
        /// Every PostflopActionRows value from EnumHelper except None, built once when the class is
        /// first used.
        /// </summary>
        [NotNull]
        public static readonly List<PostflopActionRows> AvailablePostflopRowsExceptNone = EnumHelper.GetValues<PostflopActionRows>().NotEqual(PostflopActionRows.None).ToList();

        /// <summary>
        /// Every PreflopActionRows value from EnumHelper except None, built once like the postflop
        /// list.
        /// </summary>
        [NotNull]
        public static readonly List<PreflopActionRows> AvailablePreflopRowsExceptNone = EnumHelper.GetValues<PreflopActionRows>().NotEqual(PreflopActionRows.None).ToList();


        /// <summary>
        /// Preflop stamps start only with F, C or R and run to three letters; "X" is the only check
        /// entry. Keys use the default case-sensitive comparison, so "rc" is not found.
        /// </summary>
        private static readonly Dictionary<string, PreflopActionRows> PreflopRowsByStamp = new Dictionary<string, PreflopActionRows>
        {
            {"F", PreflopActionRows.F},
            {"C", PreflopActionRows.C},
            {"CF", PreflopActionRows.CF},
            {"CC", PreflopActionRows.CC},
            {"CR", PreflopActionRows.CR},
            {"CCF", PreflopActionRows.CCF},
            {"CCC", PreflopActionRows.CCC},
            {"CCR", PreflopActionRows.CCR},
            {"CRF", PreflopActionRows.CRF},
            {"CRC", PreflopActionRows.CRC},
            {"CRR", PreflopActionRows.CRR},
            {"R", PreflopActionRows.R},
            {"RF", PreflopActionRows.RF},
            {"RC", PreflopActionRows.RC},
            {"RR", PreflopActionRows.RR},
            {"RCF", PreflopActionRows.RCF},
            {"RCC", PreflopActionRows.RCC},
            {"RCR", PreflopActionRows.RCR},
            {"RRF", PreflopActionRows.RRF},
            {"RRC", PreflopActionRows.RRC},
            {"RRR", PreflopActionRows.RRR},

         
            {"X", PreflopActionRows.X},
        };

        /// <summary>
        /// Postflop stamps also begin with X or B, each followed by up to two of F, C or R.
        /// </summary>
        private static readonly Dictionary<string, PostflopActionRows> PostflopRowsByStamp = new Dictionary<string, PostflopActionRows>
        {
            {"F", PostflopActionRows.F},
            {"C", PostflopActionRows.C},
            {"CF", PostflopActionRows.CF},
            {"CC", PostflopActionRows.CC},
            {"CR", PostflopActionRows.CR},
            {"CCF", PostflopActionRows.CCF},
            {"CCC", PostflopActionRows.CCC},
            {"CCR", PostflopActionRows.CCR},
            {"CRF", PostflopActionRows.CRF},
            {"CRC", PostflopActionRows.CRC},
            {"CRR", PostflopActionRows.CRR},

            {"R", PostflopActionRows.R},
            {"RF", PostflopActionRows.RF},
            {"RC", PostflopActionRows.RC},
            {"RR", PostflopActionRows.RR},
            {"RCF", PostflopActionRows.RCF},
            {"RCC", PostflopActionRows.RCC},
            {"RCR", PostflopActionRows.RCR},
            {"RRF", PostflopActionRows.RRF},
            {"RRC", PostflopActionRows.RRC},
            {"RRR", PostflopActionRows.RRR},

            {"X", PostflopActionRows.X},
            {"XF", PostflopActionRows.XF},
            {"XC", PostflopActionRows.XC},
            {"XR", PostflopActionRows.XR},
            {"XCF", PostflopActionRows.XCF},
            {"XCC", PostflopActionRows.XCC},
            {"XCR", PostflopActionRows.XCR},
            {"XRF", PostflopActionRows.XRF},
            {"XRC", PostflopActionRows.XRC},
            {"XRR", PostflopActionRows.XRR},

            {"B", PostflopActionRows.B},
            {"BF", PostflopActionRows.BF},
            {"BC", PostflopActionRows.BC},
            {"BR", PostflopActionRows.BR},
            {"BCF", PostflopActionRows.BCF},
            {"BCC", PostflopActionRows.BCC},
            {"BCR", PostflopActionRows.BCR},
            {"BRF", PostflopActionRows.BRF},
            {"BRC", PostflopActionRows.BRC},
            {"BRR", PostflopActionRows.BRR},
        };

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static PreflopActionRows ToPreflopActionRow([CanBeNull]string actionStamp)
        {
            // Null, empty or whitespace-only input maps to None rather than throwing; a stamp with
            // spaces around letters, such as " F", is not caught here.
            if (string.IsNullOrWhiteSpace(actionStamp))
                return PreflopActionRows.None;

            // Only the first three actions name a row: "RCRF" becomes "RCR" and maps to RCR.
            if (actionStamp.Length > 3)
                actionStamp = actionStamp.Substring(0, 3);

            if (PreflopRowsByStamp.TryGetValue(actionStamp, out var row))
                return row;
            
            // Any X-led stamp missing from the table, such as "XR", collapses to X; other unknown
            // stamps fall through to the exception.
            if (actionStamp.StartsWith("X"))
                return PreflopActionRows.X;

            throw new InvalidOperationException($"Can't convert actionStamp '{actionStamp}' to PreflopActionRow");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static PostflopActionRows ToPostflopActionRow([CanBeNull]string actionStamp)
        {
            // Same guard and three-letter cut as the preflop method, but an unknown stamp always
            // throws because there is no X fallback.
            if (string.IsNullOrWhiteSpace(actionStamp))
                return PostflopActionRows.None;

            if (actionStamp.Length > 3)
                actionStamp = actionStamp.Substring(0, 3);

            if (PostflopRowsByStamp.TryGetValue(actionStamp, out var row))
                return row;

            throw new InvalidOperationException($"Can't convert actionStamp '{actionStamp}' to PostflopActionRow");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IEnumerable<ActionTypes> ActionStampToActionTypes(string actionStamp)
        {
            // A lazy iterator: a null stamp fails only when the result is enumerated, not when the
            // method is called. Letters other than X, B, F, C and R yield nothing, so "XQR" gives
            // Check, Raise.
            foreach (char x in actionStamp)
            {
                if(x == 'X')
                    yield return ActionTypes.Check;

                if (x == 'B')
                    yield return ActionTypes.Bet;

                if(x == 'F')
                    yield return ActionTypes.Fold;

                if(x == 'C')
                    yield return ActionTypes.Call;

                if(x == 'R')
                    yield return ActionTypes.Raise;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ActionStampToFullActionsString(string actionStamp)
        {
            // Starting from null works because string concatenation treats null as empty; for an
            // empty stamp the loop never runs and null reaches CutLastChar.
            string result = null;
            foreach (char x in actionStamp)
            {
                if (x == 'X')
                    result += "Check";
                
                if (x == 'B')
                    result += "Bet";

                if (x == 'F')
                    result += "Fold";

                if (x == 'C')
                    result += "Call";

                if (x == 'R')
                    result += "Raise";

                // Each character adds a space, including unrecognised ones, so "XR" builds "Check
                // Raise " and "XQR" builds "Check  Raise " with two spaces in the middle.
                result += " ";
            }

            return result.CutLastChar();
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool StartsWith(this PreflopActionRows row, PreflopActionRows subRow)
        {
            // Compares enum member names as text: RCR starts with RC and with R, and every row
            // starts with itself.
            return row.ToString().StartsWith(subRow.ToString());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool StartsWith(this PostflopActionRows row, PostflopActionRows subRow)
        {
            // Same name-prefix test as the preflop overload: XCR starts with XC and with X, but
            // not with C.
            return row.ToString().StartsWith(subRow.ToString());
        }
    }
}
