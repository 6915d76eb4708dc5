/*
 * Shuts the WPF application down once. ShutDown sets a static flag that turns later calls into
 * logged no-ops. It closes every window through the dispatcher and shows a ShutDownWindow when the
 * PsdCache reports changes after auto-import, then runs ShutDownExecute. That step publishes
 * ApplicationClosing and stops the bundled database server if it is running. Finally it disposes
 * the GCNotifier and calls Application.Current.Shutdown.
 */
#region

using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Common;
using Common.CompositeEvents;
using ZenreVex.Database;

#endregion

namespace ZenreVex.Common
{
  public class ApplicationHelper
  {
    public static bool IsShuttingDown;
    public static bool IsUnhandledExceptionCatched;

    [MethodImpl(MethodImplOptions.NoInlining)] // for stack inspection
    public static void ShutDown()
    {
      LogSessions.Main.EnterMethod("ApplicationHelper.ShutDown");

      // Re-entry guard: the flag is never cleared here, so only the first call goes on past this
      // point.
      if (IsShuttingDown)
      {
        LogSessions.Main.LogWarning("Trying to shutdown when IsShuttingDown == true");
        LogSessions.Main.LeaveMethod("ApplicationHelper.ShutDown");
        return;
      }

      IsShuttingDown = true;
      LogSessions.Main.LogMessage("Shutting down. IsMainThread = " + DispatcherHelper.IsMainThread());

      DispatcherHelper.InvokeIfNotSTA(delegate
      {
        CloseAllWindows();

        if (Workflow.IsInitialized<PsdCache>() && (Workflow.Get<PsdCache>()?.HasChangedAfterAutoImport() ?? false))
        {
          ShutDownWindow wnd = new ShutDownWindow();
          wnd.Show();
        }
      }, DispatcherPriority.Normal);

      // On the main thread, ShutDownExecute goes to a task so the server stop runs off the UI
      // thread; calls from other threads run it inline.
      if (DispatcherHelper.IsMainThread())
      {
        Task.Factory.StartNew(ShutDownExecute);
      }
      else
      {
        ShutDownExecute();
      }

      LogSessions.Main.LeaveMethod("ApplicationHelper.ShutDown");
    }

    [MethodImpl(MethodImplOptions.NoInlining)] // for stack inspection
    private static void ShutDownExecute()
    {
      LogSessions.Main.EnterMethod("ApplicationHelper.ShutDownExecute");

      // Published before the server stops, so subscribers can still reach the database while they
      // handle it.
      Workflow.EventAggregator?.GetEvent<ApplicationClosing>().Publish(null);

      if (PgBundledServerHelper.IsServerActive(ConfigDbServer.I.DataDirectory, LogSessions.Database))
      {
        LogSessions.Database.LogMessage("Stopping bundled server");
        PgBundledServerHelper.StopServer(ConfigDbServer.I.DataDirectory, LogSessions.Database);
        LogSessions.Database.LogMessage("BundledServerStopped");
      }
      
      DispatcherHelper.InvokeIfNotSTA(delegate
      {
        Workflow.Get<GCNotifier>()?.Dispose();
        Application.Current.Shutdown();
      }, DispatcherPriority.Normal);

      LogSessions.Main.LeaveMethod("ApplicationHelper.ShutDownExecute");
    }

    [MethodImpl(MethodImplOptions.NoInlining)] // for stack inspection
    public static void CloseAllWindows()
    {
      // Walks backwards because closing a window removes it from the collection. Errors are
      // swallowed so one failing window cannot stop the rest from closing.
      for (int i = Application.Current.Windows.Count - 1; i >= 0; i--)
      {
        try
        {
          Application.Current.Windows[i]?.Close();
        }
        catch (Exception)
        {
        }
      }
    }
  }
}
