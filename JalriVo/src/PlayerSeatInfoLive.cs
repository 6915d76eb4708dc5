namespace JalriVo
{
    /// <summary>
    /// A seat at the start of a live hand. Seat numbers start at 1; PocketCards is a plain string
    /// of two-character cards (known for the hero only).
    /// </summary>
    public class PlayerSeatInfoLive
    {
        public int SeatNmb;
        public string Nickname;
        public double Stacksize;
        public bool IsDealer;
        public bool PostedSmallBlind;
        public bool PostedBigBlind;
        public bool PostedSmallBlindOutOfQueue;
        public bool PostedBigBlindOutOfQueue;
        public bool PostedStraddle;
        public bool IsHero;
        public string PocketCards;

        public PlayerSeatInfoLive Clone()
        {
            return (PlayerSeatInfoLive)MemberwiseClone();
        }

        public override string ToString()
        {
            return $"Seat {SeatNmb}: {Nickname} ({Stacksize}){(IsDealer ? " D" : null)}{(PostedSmallBlind ? " SB" : null)}{(PostedBigBlind ? " BB" : null)}{(PostedStraddle ? " STR" : null)}{(IsHero ? " Hero" : null)}";
        }
    }
}
