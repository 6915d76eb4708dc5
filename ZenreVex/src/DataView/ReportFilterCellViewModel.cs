using System;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One chip of the active report filter: its text, and the action that resets just its
    /// condition on a filter.
    /// </summary>
    public class ReportFilterCellViewModel
    {
        public ReportFilterCellViewModel(string text, Action<ReportFilter> clearValueAction)
        {
            Text = text;
            ClearValueAction = clearValueAction;
        }

        public string Text { get; }

        public Action<ReportFilter> ClearValueAction { get; }
    }
}
