using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer
{
    /// <summary>A hand in the replayer's list, with what the list shows of it.</summary>
    public class ReplayerHandListItem
    {
        public Hand Hand { get; set; }
        public bool HeroDidVpip { get; set; }
        public double HeroAmountWon { get; set; }
        public double FinalPot { get; set; }
        public bool HasShowdown { get; set; }
    }
}
