using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    [ProtoContract]
    public class TableInfo
    {
        [ProtoMember(1)]
        public long TableId;
        [ProtoMember(2)]
        public int TableSize;
        [ProtoMember(3)]
        public PMGameTypes GameType;
        [ProtoMember(4)]
        public double SmallBlind;
        [ProtoMember(5)]
        public double BigBlind;
        [ProtoMember(6)]
        public double Ante;
        /// <summary>
        /// The straddle amount of the table; a hand has one only when HandStateInfo.HasStraddle.
        /// </summary>
        [ProtoMember(7)]
        public double Straddle;
    }
}
