namespace CalsaLia.PokerMasterCore.Packets
{
    public class TableInfo
    {
        public long TableId;
        public int TableSize;
        public PMGameTypes GameType;
        public double SmallBlind;
        public double BigBlind;
        public double Ante;
        /// <summary>
        /// The straddle amount of the table; a hand has one only when HandStateInfo.HasStraddle.
        /// </summary>
        public double Straddle;
    }
}
