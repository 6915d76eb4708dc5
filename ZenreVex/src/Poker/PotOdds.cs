namespace ZenreVex.Poker
{
    /// <summary>
    /// What the next player to act must call against the pot in the middle before his call.
    /// </summary>
    public class PotOdds
    {
        public double AmountToCall { get; set; }
        public double Pot { get; set; }

        /// <summary>The share of the final pot the call pays for, in percent.</summary>
        public double Percent => AmountToCall / (Pot + AmountToCall) * 100;

        public override string ToString()
        {
            return $"{Pot / AmountToCall:0.#} : 1";
        }
    }
}
