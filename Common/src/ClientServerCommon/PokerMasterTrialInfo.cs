using System;
using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>
    /// The PokerMaster trial as the vendor server grants it.
    /// </summary>
    [ProtoContract]
    public class PokerMasterTrialInfo
    {
        [ProtoMember(1)]
        public bool IsActive;
        /// <summary>
        /// As the server counted them when it answered (tag as in TrialInfo).
        /// </summary>
        [ProtoMember(2)]
        public double DaysLeft;
        [ProtoMember(3)]
        public DateTime DateEnds;
        /// <summary>
        /// Hands without the hero (tables only watched) may be saved.
        /// </summary>
        [ProtoMember(4)]
        public bool IsManualMiningAllowed;

        public override string ToString() => $"IsActive={IsActive} DateEnds={DateEnds:s} IsManualMiningAllowed={IsManualMiningAllowed}";
    }
}
