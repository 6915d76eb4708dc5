namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// The built reports in the database, one per report id: a header (summary) and the data.
    /// </summary>
    public interface IRangeResearchDbService
    {
        /// <summary>
        /// Null when the report was never built.
        /// </summary>
        RangeReportResultHeader GetReportHeader(int reportId);

        /// <summary>
        /// Null when the report was never built.
        /// </summary>
        RangeReportResult GetReport(int reportId);

        void SaveReportHeader(RangeReportResultHeader header);

        void SaveReport(RangeReportResult result);

        void DeleteReport(int reportId);
    }
}
