namespace ZenreVex.DataView
{
    /// <summary>
    /// One row of a winnings report; Title is the group the report policy gave its hands.
    /// </summary>
    public class WinningsReportRow
    {
        public object Title { get; set; }
    }
}
