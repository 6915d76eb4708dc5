namespace ZenreVex.RangeResearch
{
    public class RangeReportResult
    {
        public RangeReportResultHeader Header;

        /// <summary>
        /// What the build found (all of it, or until it was stopped).
        /// </summary>
        public RangeReportResultData Data;
    }
}
