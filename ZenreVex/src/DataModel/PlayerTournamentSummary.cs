using System;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// One player's result in one tournament.
    /// </summary>
    [ProtoContract]
    public class PlayerTournamentSummary
    {
        [ProtoMember(1)]
        public long TournamentId;
        [ProtoMember(2)]
        public DateTime DateStart;
        [ProtoMember(3)]
        public float Prize;
        [ProtoMember(4)]
        public float Bounties;
        [ProtoMember(5)]
        public int RebuysCount;
        [ProtoMember(6)]
        public int HandsCount;

        /// <summary>
        /// The buy-in with rake, once for the entry and once for each rebuy; null when the buy-in is unknown.
        /// </summary>
        public double? TotalMoneyInvested(TournamentInfo info)
        {
            return info.BuyIn * (1 + RebuysCount);
        }
    }
}
