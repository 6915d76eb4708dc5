using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Gives the group (report row title) a hand falls into.
    /// </summary>
    public interface IReportGroupPolicy
    {
        object GetGroup(ReportHandData reportHandData);
    }
}
