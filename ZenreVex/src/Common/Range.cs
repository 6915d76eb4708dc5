using System;
using ProtoBuf;

namespace ZenreVex.Common
{
    /// <summary>
    /// A closed interval [Left, Right]; either end may be infinite. Contains tests a value or a
    /// whole range, Overlaps(other) tells whether this range covers the other one entirely
    /// (a filter left wider than another), Intersect whether they share any value.
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class Range : IEquatable<Range>
    {
        [ProtoMember(1)]
        public double Left { get; set; }

        [ProtoMember(2)]
        public double Right { get; set; }

        public Range()
        {
        }

        public Range(double left, double right)
        {
            Left = left;
            Right = right;
        }

        /// <summary>A new [0, +inf) each time, so a caller may change it.</summary>
        public static Range ZeroToInf => new Range(0, double.PositiveInfinity);

        /// <summary>One shared [0, +inf) to compare with or to hand on as a default; never change it.</summary>
        public static readonly Range ZeroToInfInstance = new Range(0, double.PositiveInfinity);

        public static Range ZeroTo100 => new Range(0, 100);

        public static Range FromPoint(double point) => new Range(point, point);

        public bool IsZeroToInf => Left == 0 && double.IsPositiveInfinity(Right);
        public bool IsInfToInf => double.IsNegativeInfinity(Left) && double.IsPositiveInfinity(Right);
        public bool IsFrom2To10 => Left == 2 && Right == 10;
        public bool IsFrom0To100 => Left == 0 && Right == 100;
        public bool IsAlmostPoint => Math.Abs(Right - Left) < 1e-05;

        public bool Contains(double value) => Contains(value, 0);

        public bool Contains(double value, double tolerance) => Left - tolerance <= value && value <= Right + tolerance;

        /// <summary>True when the whole of <paramref name="range"/> lies within this one.</summary>
        public bool Contains(Range range, double tolerance) => Left - tolerance <= range.Left && range.Right <= Right + tolerance;

        public bool Overlaps(Range range) => Contains(range, 0);

        public bool Overlaps(Range range, double tolerance) => Contains(range, tolerance);

        /// <summary>True when the two ranges share at least one value.</summary>
        public bool Intersect(Range range, double tolerance) => Left - tolerance <= range.Right && range.Left <= Right + tolerance;

        public Range Divide(double divisor) => new Range(Left / divisor, Right / divisor);

        public Range Clone() => new Range(Left, Right);

        /// <summary>"0.5-2", "10-∞" or "3" for a point, ends rounded to two decimals.</summary>
        public string ToStringRounded() => IsAlmostPoint ? Format(Left, 2) : Format(Left, 2) + "-" + Format(Right, 2);

        /// <summary>"label: 1-5", "label ≥ 10", "label ≤ 5" or "label = 3".</summary>
        public string GetDescription(string label, int digits)
        {
            if (IsAlmostPoint)
                return label + " = " + Format(Left, digits);
            if (double.IsPositiveInfinity(Right))
                return label + " ≥ " + Format(Left, digits);
            if (double.IsNegativeInfinity(Left) || (Left == 0 && Right > 0))
                return label + " ≤ " + Format(Right, digits);
            return label + ": " + Format(Left, digits) + "-" + Format(Right, digits);
        }

        private static string Format(double value, int digits) =>
            double.IsPositiveInfinity(value) ? "∞" : double.IsNegativeInfinity(value) ? "-∞" : Math.Round(value, digits).ToString();

        public bool Equals(Range other) => other != null && Left.Equals(other.Left) && Right.Equals(other.Right);

        public override bool Equals(object obj) => Equals(obj as Range);

        public override int GetHashCode() => unchecked((Left.GetHashCode() * 397) ^ Right.GetHashCode());

        public override string ToString() => "[" + Left + ", " + Right + "]";
    }
}
