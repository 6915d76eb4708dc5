/*
 * Turns case and opportunity counts into a percentage record with display text, and can pad
 * one-character display text with a leading zero; both methods read settings from global config
 * instances, and GetStatValue's text can be passed on to AddPrecedingZeroIfNeeded.
 */
using Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
    public class StatValueHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string AddPrecedingZeroIfNeeded(string statValue, StatisticsViewContext context)
        {
            // Only one-character text is padded, so "7" becomes "07" when enabled, while "--" or
            // "12" pass through unchanged.
            if (statValue.Length == 1)
            {
                // HUD and popup views each read their own config flag.
                if (context.IsHud && ConfigHudDataView.I.AddLeadingZeroToSingleDigitStats)
                {
                    return "0" + statValue;
                }
                else if (!context.IsHud && ConfigPopupDataView.I.AddLeadingZeroToSingleDigitStats)
                {
                    return "0" + statValue;
                }
            }
            return statValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StatValue GetStatValue(int cases, int opps)
        {
            StatValue statValue = new StatValue()
            {
                Cases = cases,
                Opps = opps
            };

            // With no opportunities Value stays unset and the text is "--", which also avoids
            // dividing by zero.
            if (opps == 0)
            {
                statValue.ValueString = "--";
                return statValue;
            }

            // Example: 3 cases of 8 opportunities gives 37.5.
            statValue.Value = ((double)cases / opps) * 100;

            if (ConfigDataViewGeneral.I.Display99InsteadOf100 && statValue.Value.Value.IsAlmostEqual(100, 1e-06))
            {
                statValue.ValueString = "99";
                return statValue;
            }

            double? roundedValue = statValue.Value;
            // At or below the configured threshold one decimal is kept, so 37.5 shows as "37.5";
            // invariant culture makes the separator a dot.
            if (roundedValue <= ConfigDataViewGeneral.I.MaxValueToDisplayOneDecimal)
            {
                statValue.ValueString = Math.Round(statValue.Value.Value, 1).ToString(CultureInfo.InvariantCulture);
                return statValue;
            }

            statValue.ValueString = Math.Round(statValue.Value.Value).ToString(CultureInfo.InvariantCulture);
            return statValue;
        }
    }
}
