using System;
using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>
    /// The PokerMaster subscription as the vendor server sells it. Tags 1-3 mean what they mean in
    /// SubscriptionInfo; 4-6 are SubscriptionInfo's own members, not used here.
    /// </summary>
    [ProtoContract]
    public class PokerMasterSubscriptionInfo
    {
        [ProtoMember(1)]
        public bool IsActive;
        [ProtoMember(2)]
        public DateTime DateEnds;
        /// <summary>
        /// Largest cash big blind (or straddle) the HUD is shown for, in the table's currency units
        /// (not cents: PokerMasterLicenseProvider compares it with the amount); int.MaxValue means no cap.
        /// </summary>
        [ProtoMember(3)]
        public int NlCashMaxBb;
        /// <summary>
        /// Hands without the hero (tables only watched) may be saved and imported.
        /// </summary>
        [ProtoMember(7)]
        public bool IsManualMiningEnabled;
        /// <summary>
        /// The HUD follows hands while they are played, not only finished ones.
        /// </summary>
        [ProtoMember(8)]
        public bool IsDynamicsEnabled;
        [ProtoMember(9)]
        public bool IsHyper;

        /// <summary>
        /// Negative once the subscription has ended.
        /// </summary>
        public double DaysLeft => (DateEnds - DateTime.Now).TotalDays;

        public override string ToString() =>
            $"IsActive={IsActive} DateEnds={DateEnds:s} NlCashMaxBb={NlCashMaxBb} IsManualMiningEnabled={IsManualMiningEnabled} IsDynamicsEnabled={IsDynamicsEnabled} IsHyper={IsHyper}";
    }
}
