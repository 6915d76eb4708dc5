using System;
using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>
    /// The subscription of a serial key. Stake limits are in cents: the big blind (no-limit and
    /// pot-limit, limit) and the tournament buy-in times 100.
    /// </summary>
    [ProtoContract]
    public class SubscriptionInfo
    {
        [ProtoMember(1)]
        public bool IsActive;
        [ProtoMember(2)]
        public DateTime DateEnds;
        [ProtoMember(3)]
        public int NlCashMaxBb;
        [ProtoMember(4)]
        public int LimCashMaxBb;
        [ProtoMember(5)]
        public int MaxBuyinInCents;
        /// <summary>The subscription includes the preflop charts.</summary>
        [ProtoMember(6)]
        public bool IsSymmetric;
    }
}
