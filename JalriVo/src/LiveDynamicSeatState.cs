namespace JalriVo
{
    /// <summary>
    /// A seat's state on the current street of a live hand.
    /// </summary>
    public class LiveDynamicSeatState
    {
        public int SeatNmb;
        public string Nickname;
        public ActionType? LastActionOnStreet;
        public double BetAmount;

        public override string ToString()
        {
            return $"Seat {SeatNmb}: {Nickname} {LastActionOnStreet} {BetAmount}";
        }
    }
}
