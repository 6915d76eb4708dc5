/*
 * Protobuf-serialized case and opportunity counts for a ushort start and end date, plus a separate
 * plain value holder. AddData adds another record's counts into this one and returns this, so
 * calls can be chained. Clone copies the dates into a new record and then uses AddData to copy the
 * counts.
 */
using System;
using Common;

namespace ZenreVex.DataModel
{
    [ProtoBuf.ProtoContract]
    public class StatDataPeriodical : ICloneable<StatDataPeriodical>
    {
        /// <summary>
        /// The ProtoMember numbers fix the serialized field order and must stay stable.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public ushort StartDate;
        [ProtoBuf.ProtoMember(2)]
        public ushort EndDate;
        [ProtoBuf.ProtoMember(3)]
        public ushort Cases;
        [ProtoBuf.ProtoMember(4)]
        public ushort Opps;

        /// <summary>
        /// Only Cases and Opps change here; the dates of both records are left as they were.
        /// </summary>
        public StatDataPeriodical AddData(StatDataPeriodical data)
        {
            // ushort sums stop at 65535, e.g. 65000 + 1000 gives 65535.
            Cases = (ushort)Math.Min(Cases + data.Cases, ushort.MaxValue);
            Opps = (ushort)Math.Min(Opps + data.Opps, ushort.MaxValue);
            return this;
        }

        public StatDataPeriodical Clone() {
            // The new record's counts start at zero, so adding this record's counts gives an exact
            // copy.
            return new StatDataPeriodical{ 
                StartDate = StartDate,
                EndDate = EndDate,
            }.AddData(this);
        }
    }

    public class StatValue
    {
        public string ValueString;
        public double? Value;
        public int Cases;
        public int Opps;
    }
}
