namespace ZenreVex.Common.Controls.CustomControls
{
    /// <summary>
    /// Told as each player's data of a report being opened has loaded.
    /// </summary>
    public interface IReportLoadingObserver
    {
        void OnPlayerDataLoaded();
    }
}
