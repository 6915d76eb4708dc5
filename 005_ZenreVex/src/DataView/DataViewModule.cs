using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Starts the statistics views. What their callers fetch from Workflow (ImageCache, BadgesCache,
    /// TablesPsdCache, PreflopChartsDetectionManager, IUncheckedHandsService,
    /// IProfileForGametypeProvider) is not in the build yet; the issue that brings the data-view part
    /// (src/DataView) in completes this module.
    /// </summary>
    public class DataViewModule
    {
        public void Initialize()
        {
            LogSessions.Main.LogMessage("DataView module initialized");
        }
    }
}
