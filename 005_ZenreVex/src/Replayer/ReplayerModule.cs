using ZenreVex.Common;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Starts the replayer. Nothing of it that callers fetch from Workflow is in the build yet; the
    /// issue that brings the replayer part (src/Replayer) in completes this module.
    /// </summary>
    public class ReplayerModule
    {
        public void Initialize()
        {
            LogSessions.Replayer.LogMessage("Replayer module initialized");
        }
    }
}
