using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ZenreVex.Model;

namespace ZenreVex.DataView.Services
{
    /// <summary>
    /// Turns the cells of a preflop diagram into range text for the clipboard. A cell's frequency
    /// is its hands per combo (hands / cell weight); its weight in the range is that frequency
    /// against the most frequent cell, so the most played hand has weight 1.
    /// </summary>
    public static class PreflopDiagramExportHelper
    {
        /// <summary>The 13x13 hand counts (raise and call), one row per line, tab separated.</summary>
        public static StringBuilder ExportNumbers(List<PreflopDiagramCellRenderData> cells)
        {
            var counts = new int[169];
            foreach (var cell in cells)
                counts[cell.CellNmb] += cell.GetAllHandsIds().Count();
            var result = new StringBuilder();
            for (int row = 0; row < 13; row++)
                result.AppendLine(string.Join("\t", Enumerable.Range(row * 13, 13).Select(x => counts[x].ToString(CultureInfo.InvariantCulture))));
            return result;
        }

        /// <summary>Each cell with hands gets its own weight. Null when no cell has hands.</summary>
        public static StringBuilder ExportOneCellOneWeight(List<PreflopDiagramCellRenderData> cells, ExportPreflopRangeFormats format)
        {
            var weights = GetRelativeWeights(cells.ToDictionary(x => x.CellNmb, x => x.GetAllHandsIds().Count()));
            return weights.Count == 0 ? null : Format(weights, format);
        }

        /// <summary>
        /// The cells of one colour (the raise or call colour) share one weight, the mean of their
        /// own ones; only the raise or only the call hands count. Null when no cell has such hands.
        /// </summary>
        public static StringBuilder ExportOneColorOneWeight(List<PreflopDiagramCellRenderData> cells, bool isRaise, ExportPreflopRangeFormats format)
        {
            var weights = GetRelativeWeights(cells.ToDictionary(x => x.CellNmb, x => (isRaise ? x.RaiseHands : x.CallHands).Count));
            if (weights.Count == 0)
                return null;
            foreach (var group in cells.Where(x => weights.ContainsKey(x.CellNmb)).GroupBy(x => isRaise ? x.RaiseColor : x.CallColor).ToList())
            {
                double mean = group.Average(x => weights[x.CellNmb]);
                foreach (var cell in group)
                    weights[cell.CellNmb] = mean;
            }
            return Format(weights, format);
        }

        public static Dictionary<byte, double> GetRelativeWeights(Dictionary<byte, int> handsCounts)
        {
            var frequencies = handsCounts.Where(x => x.Value > 0).ToDictionary(x => x.Key, x => (double)x.Value / PreflopDiagramHelper.GetCellWeight(x.Key));
            if (frequencies.Count == 0)
                return frequencies;
            double max = frequencies.Values.Max();
            return frequencies.ToDictionary(x => x.Key, x => x.Value / max);
        }

        public static StringBuilder Format(Dictionary<byte, double> weights, ExportPreflopRangeFormats format)
        {
            var ordered = weights.OrderBy(x => x.Key).ToList();
            switch (format)
            {
                case ExportPreflopRangeFormats.SimplePostflop:
                    return new StringBuilder(string.Join(",", ordered.Select(x =>
                    {
                        string weight = Math.Round(x.Value, 2).ToString("0.##", CultureInfo.InvariantCulture);
                        return weight == "1" ? ((int)x.Key).ToPreflopCellAbbr() : ((int)x.Key).ToPreflopCellAbbr() + ":" + weight;
                    })));
                case ExportPreflopRangeFormats.CardrunnersEV:
                    return new StringBuilder(string.Join(",", ordered
                        .GroupBy(x => (int)Math.Round(x.Value * 100))
                        .Where(x => x.Key > 0)
                        .OrderByDescending(x => x.Key)
                        .Select(x =>
                        {
                            string hands = string.Join(",", x.Select(y => ((int)y.Key).ToPreflopCellAbbr()));
                            return x.Key == 100 ? hands : $"[{x.Key}]{hands}[/{x.Key}]";
                        })));
                default:
                    throw new ArgumentOutOfRangeException(nameof(format), format, null);
            }
        }
    }
}
