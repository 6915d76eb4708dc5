using System;
using ProtoBuf;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// The summary of a built report, kept apart from its data so that it loads at once: the
    /// report's settings at build time and the counts of the build.
    /// </summary>
    [ProtoContract]
    public class RangeReportResultHeader
    {
        public RangeReportResultHeader()
        {
        }

        public RangeReportResultHeader(RangeReport report, int playersFound, int playersProcessed, int playersLoaded, int handsProcessed, DateTime dateBuilt)
        {
            Report = report;
            PlayersFound = playersFound;
            PlayersProcessed = playersProcessed;
            PlayersLoaded = playersLoaded;
            HandsProcessed = handsProcessed;
            DateBuilt = dateBuilt;
        }

        [ProtoMember(1)]
        public RangeReport Report;
        [ProtoMember(2)]
        public int PlayersFound;
        [ProtoMember(3)]
        public int PlayersProcessed;
        [ProtoMember(4)]
        public int PlayersLoaded;
        [ProtoMember(5)]
        public int HandsProcessed;
        [ProtoMember(6)]
        public DateTime DateBuilt;
    }
}
