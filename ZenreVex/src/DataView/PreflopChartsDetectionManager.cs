namespace ZenreVex.DataView
{
    /// <summary>
    /// The shared service that stat pages and HUDs fetch (Workflow) for detecting preflop charts;
    /// none of the first commit's callers asks it anything yet, so it holds no members.
    /// </summary>
    public class PreflopChartsDetectionManager
    {
    }
}
