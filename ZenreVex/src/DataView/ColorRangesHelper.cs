/*
 * Looks up the color of the first range in a list that contains an optional statistic value,
 * giving null when the value is missing or nothing matches.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class ColorRangesHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetColor(List<ColorRange> colorRanges, double? statValue)
        {
            if (!statValue.HasValue)
                return null;

            // List order decides overlaps: the earliest range whose Contains accepts the value,
            // called with 0.00001, wins.
            var colorRange = colorRanges.FirstOrDefault(x =>
                x.Range.Contains(statValue.Value, 0.00001));

            return colorRange?.Color;
        }
    }
}
