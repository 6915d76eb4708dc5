using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// What one cell of the 13x13 preflop diagram draws: its raise and call hands, the fill colour of
    /// each part (from the colour ranges, by the part's share of combos against the average cell) and
    /// the hand counts written in it.
    /// </summary>
    public class PreflopDiagramCellRenderData
    {
        /// <summary>Fill used when no colour range covers the value (e.g. no ranges configured).</summary>
        public const string DefaultRaiseColor = "#FFD24B4B";
        public const string DefaultCallColor = "#FF4B9BD2";

        /// <summary>Counts are written only when the font would be at least this big.</summary>
        public const double MinCountFontSize = 5;

        public readonly byte CellNmb;
        public readonly List<int> RaiseHands;
        public readonly List<int> CallHands;
        /// <summary>Whether the filter's last action is a raise; null when unknown.</summary>
        public readonly bool? IsRaiseFilter;
        public readonly double CellEdge;

        public PreflopDiagramCellRenderData(byte cellNmb, List<int> raiseHands, List<int> callHands, double averageCalled, double averageRaised,
            bool? isRaiseFilter, NicknameRoom player, bool isDoubleDiagram, PreflopDiagramSize size, ConfigPreflopDiagram model)
        {
            CellNmb = cellNmb;
            RaiseHands = raiseHands ?? new List<int>();
            CallHands = callHands ?? new List<int>();
            IsRaiseFilter = isRaiseFilter;
            CellEdge = size.Edge / 13;

            // A double diagram splits a cell holding both kinds; otherwise only the filter's own
            // kind is drawn (raise when the kind is unknown).
            if (isDoubleDiagram)
            {
                IsDoubleCell = RaiseHands.Count > 0 && CallHands.Count > 0;
                IsRaiseOnlyCell = RaiseHands.Count > 0 && CallHands.Count == 0;
                IsCallOnlyCell = CallHands.Count > 0 && RaiseHands.Count == 0;
            }
            else if (isRaiseFilter == false)
                IsCallOnlyCell = CallHands.Count > 0;
            else
                IsRaiseOnlyCell = RaiseHands.Count > 0;

            model = model ?? ConfigPreflopDiagram.I;
            RaiseColor = ColorRangesHelper.GetColor(model.RaiseColorRanges, GetRelativeShare(RaiseHands.Count, averageRaised)) ?? DefaultRaiseColor;
            CallColor = ColorRangesHelper.GetColor(model.CallColorRanges, GetRelativeShare(CallHands.Count, averageCalled)) ?? DefaultCallColor;

            // A split cell writes each count in a quarter, so its font is smaller.
            double fontSize = Math.Floor(CellEdge / (IsDoubleCell ? 3.5 : 3));
            if (fontSize < MinCountFontSize)
                return;
            if (RaiseHands.Count > 0)
            {
                RaiseHandsCountString = RaiseHands.Count.ToString(CultureInfo.InvariantCulture);
                RaiseHandsCountBrush = GetContrastTextColor(RaiseColor);
                RaiseHandsCountFontSize = fontSize;
            }
            if (CallHands.Count > 0)
            {
                CallHandsCountString = CallHands.Count.ToString(CultureInfo.InvariantCulture);
                CallHandsCountBrush = GetContrastTextColor(CallColor);
                CallHandsCountFontSize = fontSize;
            }
        }

        public int Row => PreflopDiagramHelper.GetRow(CellNmb);
        public int Column => PreflopDiagramHelper.GetColumn(CellNmb);

        public bool IsRaiseOnlyCell { get; }
        public bool IsCallOnlyCell { get; }
        public bool IsDoubleCell { get; }

        public string RaiseColor { get; }
        public string CallColor { get; }

        public string RaiseHandsCountString { get; }
        public string RaiseHandsCountBrush { get; }
        public double RaiseHandsCountFontSize { get; }
        public string CallHandsCountString { get; }
        public string CallHandsCountBrush { get; }
        public double CallHandsCountFontSize { get; }

        public bool HasDataToExport => RaiseHands.Count > 0 || CallHands.Count > 0;

        public IEnumerable<int> GetAllHandsIds()
        {
            return RaiseHands.Union(CallHands);
        }

        /// <summary>
        /// The cell's share of its combos (hands / cell weight) in percent of the average share of
        /// the non-empty cells: 100 is an average cell. Null for an empty part.
        /// </summary>
        public double? GetRelativeShare(int handsCount, double average)
        {
            if (handsCount == 0 || !(average > 0))
                return null;
            return (double)handsCount / PreflopDiagramHelper.GetCellWeight(CellNmb) / average * 100;
        }

        /// <summary>Black text on a light fill, white on a dark one ("#RRGGBB" or "#AARRGGBB").</summary>
        public static string GetContrastTextColor(string color)
        {
            if (color == null || color[0] != '#' || (color.Length != 7 && color.Length != 9)
                || !int.TryParse(color.Substring(color.Length - 6), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int rgb))
                return "#FF000000";
            double luminance = 0.299 * (rgb >> 16 & 0xFF) + 0.587 * (rgb >> 8 & 0xFF) + 0.114 * (rgb & 0xFF);
            return luminance > 140 ? "#FF000000" : "#FFFFFFFF";
        }
    }
}
