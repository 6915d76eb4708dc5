/*
 * Carries a saved filter along with its previous and new paths.
 */
namespace ZenreVex.DataView.Reports
{
    public class ReportFilterSavedAsEventArgs
	{
		public ReportFilterFileInfo ReportFilterFileInfo;
		public string PreviousPath;
		public string NewPath;
}
}
