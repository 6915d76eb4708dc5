using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace ZenreVex.Poker.Entities
{
    /// <summary>
    /// A set of hold'em starting hands as the 169 cells of the 13×13 preflop grid (row*13 + col,
    /// ace first; suited above the diagonal, offsuit below), see PocketCardsHoldem.GetPreflopCellNmb.
    /// </summary>
    [ProtoContract]
    public class PreflopRangeHoldem : IEquatable<PreflopRangeHoldem>
    {
        private const string RankChars = "AKQJT98765432";

        [ProtoMember(1)]
        public bool[] Range = new bool[169];

        public PreflopRangeHoldem()
        {
        }

        public PreflopRangeHoldem(bool[] range)
        {
            Range = range;
        }

        public bool IsEmpty => !Range.Any(x => x);

        public void AddHandNumber(int cellNmb) => Range[cellNmb] = true;

        /// <summary>The hands in grid order, e.g. "AA, AKs, AKo".</summary>
        public string ToRangeString() =>
            string.Join(", ", Enumerable.Range(0, Range.Length).Where(i => Range[i]).Select(CellToString));

        private static string CellToString(int cellNmb)
        {
            int row = cellNmb / 13, col = cellNmb % 13;
            if (row == col)
                return new string(RankChars[row], 2);
            return row < col ? $"{RankChars[row]}{RankChars[col]}s" : $"{RankChars[col]}{RankChars[row]}o";
        }

        public bool Equals(PreflopRangeHoldem other) => other != null && Range.SequenceEqual(other.Range);

        public override bool Equals(object obj) => Equals(obj as PreflopRangeHoldem);

        public override int GetHashCode() => Range.Aggregate(17, (hash, x) => unchecked(hash * 31 + (x ? 1 : 0)));
    }
}
