using System;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Totals of a win graph shown under it.
    /// </summary>
    public class WinGraphSummary
    {
        public TimeSpan TimePlayed { get; set; }
    }
}
