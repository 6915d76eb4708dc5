namespace JalriVo
{
    public class SummaryPlayerInfoLive
    {
        public int SeatNmb;
        /// <summary>
        /// When these are null, ToString prints nothing for them.
        /// </summary>
        public double? PotWon;
        public double? ReturnedBet;
        public double AmountWon;
        /// <summary>
        /// Plain string of two-character cards, null when not shown.
        /// </summary>
        public string ShownCards;

        public SummaryPlayerInfoLive Clone()
        {
            // A shallow copy is enough here: every field is a value type or an immutable string.
            return (SummaryPlayerInfoLive)MemberwiseClone();
        }

        public override string ToString()
        {
            return $"Seat {SeatNmb}: won {PotWon}, returned {ReturnedBet}, amount won {AmountWon}{(ShownCards != null ? $" [{ShownCards}]" : null)}";
        }
    }
}
