using System;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A report's whole filter: the hand rules, the tournament rules and the rebuys range. Saved to
    /// filter files with protobuf.
    /// </summary>
    [ProtoContract]
    public class ReportFilter : IEquatable<ReportFilter>
    {
        [ProtoMember(1)]
        public ReportHandDataFilter ReportHandDataFilter = new ReportHandDataFilter();

        [ProtoMember(2)]
        public TournamentInfoFilter TournamentInfoFilter = new TournamentInfoFilter
        {
            BuyIn = Range.ZeroToInf,
            InitialStacksizeInBb = Range.ZeroToInf,
            TableSize = new Range(2, 10),
            TotalPlayers = Range.ZeroToInf
        };

        [ProtoMember(3)]
        public Range RebuysRange = Range.ZeroToInf;

        /// <summary>
        /// Counts as default whenever RebuysRange overlaps ZeroToInf, not only when it equals it.
        /// </summary>
        public bool IsRebuysRangeDefault => RebuysRange.Overlaps(Range.ZeroToInf);

        /// <summary>
        /// True only when all three parts let every hand through.
        /// </summary>
        public bool HitsAllHands() => ReportHandDataFilter.HitsAllHands() && TournamentInfoFilter.HitsAllHands() && IsRebuysRangeDefault;

        public bool Equals(ReportFilter other) =>
            other != null && ReportHandDataFilter.Equals(other.ReportHandDataFilter) && TournamentInfoFilter.Equals(other.TournamentInfoFilter) && RebuysRange.Equals(other.RebuysRange);

        public override bool Equals(object obj) => Equals(obj as ReportFilter);

        /// <summary>
        /// Hashes only RebuysRange. Equal filters have equal rebuys ranges, so this agrees with
        /// Equals.
        /// </summary>
        public override int GetHashCode() => RebuysRange.GetHashCode();
    }
}
