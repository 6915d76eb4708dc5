using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The report filter as the Reports window remembers it: a custom filter (when no file is
    /// chosen and it narrows the hands), the chosen filter file, and the recent filter files.
    /// </summary>
    [ProtoContract]
    public class ReportFiltersStateInfo
    {
        [ProtoMember(1)]
        public ReportFilter CustomFilter;

        [ProtoMember(2)]
        public string ActiveFilterFile;

        [ProtoMember(3)]
        public List<string> LastFiltersFiles = new List<string>();
    }

    public interface IReportFiltersStateChangedObserver
    {
        /// <param name="isFilterChanged">The filter the reports apply has changed.</param>
        void OnReportFiltersStateChanged(ReportFiltersStateInfo state, bool isFilterChanged);
    }

    public interface IActiveReportFilterProvider
    {
        /// <summary>The applied filter; null means no filter.</summary>
        ReportFilter ActiveFilter { get; }
    }

    public interface IReportHandDataFilterChangedObserver
    {
        void OnReportHandDataFilterChanged(ReportHandDataFilter filter);
    }
}
