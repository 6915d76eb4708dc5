/*
 * Runs an update handler's first-run work once per version.
 */
using ZenreVex.Common;

namespace ZenreVex
{
    public class UpdateFirstRunner
    {
        public static void Run(IUpdateStartupHandler updateStartupHandler)
        {
            if (ConfigUpdates.I.IsRunned(updateStartupHandler.Version))
                return;

            LogSessions.Main.EnterMethod($"On {updateStartupHandler.Version} first startup");
            updateStartupHandler.OnUpdatedFirstRun();
            // The version is recorded only after the handler returns, so a handler that throws
            // runs again on the next start.
            ConfigUpdates.I.OnRunned(updateStartupHandler.Version);
            LogSessions.Main.LeaveMethod($"On {updateStartupHandler.Version} first startup");
        }
    }
}
