using ProtoBuf;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// A 2.0 range; a right bound of -1 or double.MaxValue means no bound. Its tags equal those of
    /// ZenreVex.Common.Range, since the bet sizing options are carried over by serialising them (ConvertConfigBetSizing).
    /// </summary>
    [ProtoContract]
    public class Range
    {
        [ProtoMember(1)] public double Left;
        [ProtoMember(2)] public double Right;

        public Range()
        {
        }

        public Range(double left, double right)
        {
            Left = left;
            Right = right;
        }
    }
}
