namespace ZenreVex.DataView.Reports
{
    /// <summary>
    /// Saves report filters to files and loads them back.
    /// </summary>
    public interface IReportFilterSaveLoad
    {
        void Save(ReportFilterFileInfo filter);

        ReportFilterFileInfo Load(string path);
    }
}
