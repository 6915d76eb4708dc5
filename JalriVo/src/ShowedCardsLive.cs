namespace JalriVo
{
    public class ShowedCardsLive : ILiveAction
    {
        public int SeatNmb;
        /// <summary>
        /// Plain string of two-character cards.
        /// </summary>
        public string PoketCards;

        /// <summary>
        /// A field-by-field copy. Strings are immutable, so sharing PoketCards cannot change the
        /// original.
        /// </summary>
        public ILiveAction Clone()
        {
            return new ShowedCardsLive
            {
                SeatNmb = SeatNmb,
                PoketCards = PoketCards
            };
        }

        public override string ToString()
        {
            return $"Seat {SeatNmb}: shows [{PoketCards}]";
        }
    }
}
