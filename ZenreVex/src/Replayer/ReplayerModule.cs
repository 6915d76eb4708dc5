using System;
using System.IO;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Starts the replayer: registers IReplayerService, which opens the replayer window, and adds
    /// the hand views' resources (styles, the colour-marker template) to the application.
    /// </summary>
    public class ReplayerModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance<IReplayerService>(new ReplayerService());
            try
            {
                HandsResources.MergeIntoApplication();
            }
            catch (Exception e) when (e is FileNotFoundException || e is TypeLoadException)
            {
                // A host without WPF's PresentationFramework (the tests under Mono) has no application resources.
                LogSessions.Replayer.LogWarning("Replayer module: no application resources without PresentationFramework");
            }
            LogSessions.Replayer.LogMessage("Replayer module initialized");
        }
    }
}
