namespace ZenreVex.Common.Controls.CustomControls
{
    /// <summary>
    /// Told as each player's data of a report being opened has loaded (the implementers'
    /// OnPlayerDataLoaded; no loader calls it through this interface yet).
    /// </summary>
    public interface IReportLoadingObserver
    {
    }
}
