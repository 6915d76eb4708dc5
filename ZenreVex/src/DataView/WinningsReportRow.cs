using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One row of a winnings report; Title is the group the report policy gave its hands.
    /// </summary>
    public class WinningsReportRow
    {
        public object Title { get; set; }

        public int HandsCount { get; private set; }

        /// <summary>In the main currency (chips in tournaments).</summary>
        public double NetWon { get; private set; }

        public double NetWonInBB { get; private set; }

        public double AllinEvInBB { get; private set; }

        public double BbPer100 => HandsCount == 0 ? 0 : NetWonInBB * 100 / HandsCount;

        public double AllinEvBbPer100 => HandsCount == 0 ? 0 : AllinEvInBB * 100 / HandsCount;

        public void Add(ReportHandData hand)
        {
            HandsCount++;
            NetWon += hand.AmountWon;
            NetWonInBB += hand.AmountWonInBB;
            AllinEvInBB += hand.AllinEvInBB;
        }
    }
}
