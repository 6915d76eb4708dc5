namespace ZenreVex.Replayer.Chips
{
    /// <summary>
    /// One chip denomination of the replayer profile.
    /// </summary>
    public class ReplayerChip
    {
        public double Value { get; set; }
    }
}
