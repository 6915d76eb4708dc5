namespace ZenreVex.DataView.Reports
{
    /// <summary>
    /// A report filter with the file it is saved in.
    /// </summary>
    public class ReportFilterFileInfo
    {
        public ReportFilterFileInfo(ReportFilter filter, string fileName)
        {
            Filter = filter;
            FileName = fileName;
        }

        public ReportFilter Filter { get; set; }

        public string FileName { get; set; }
    }
}
