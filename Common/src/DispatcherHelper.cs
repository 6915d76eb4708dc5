using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Common
{
    /// <summary>
    /// Runs work on the application's (UI) thread. Without an application (a service or a test
    /// host) the work runs on the calling thread.
    /// </summary>
    public static class DispatcherHelper
    {
        private static Dispatcher mainDispatcher;
        private static bool noFramework;

        /// <summary>
        /// The application's dispatcher, or null when no WPF application runs.
        /// </summary>
        public static Dispatcher MainDispatcher
        {
            get
            {
                if (mainDispatcher == null && !noFramework)
                {
                    try
                    {
                        mainDispatcher = GetApplicationDispatcher();
                    }
                    catch (Exception)
                    {
                        // PresentationFramework is not loadable on this host.
                        noFramework = true;
                    }
                }

                return mainDispatcher;
            }
        }

        // Kept apart so that a host without PresentationFramework fails only here.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dispatcher GetApplicationDispatcher()
        {
            return Application.Current?.Dispatcher;
        }

        /// <summary>
        /// True on the application's thread; without an application, true on an STA thread.
        /// </summary>
        public static bool IsMainThread()
        {
            Dispatcher dispatcher = MainDispatcher;
            return dispatcher != null
                ? dispatcher.CheckAccess()
                : Thread.CurrentThread.GetApartmentState() == ApartmentState.STA;
        }

        /// <summary>
        /// Queues the action on the application's thread; the task completes when it has run.
        /// On that thread, or without an application, the action runs now, so a caller there may
        /// wait on the task; there a priority below Normal (as Input, to focus an element after
        /// its layout) still queues it behind the work already queued.
        /// </summary>
        public static Task Invoke(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            Dispatcher dispatcher = MainDispatcher;
            if (dispatcher == null || dispatcher.CheckAccess() && priority >= DispatcherPriority.Normal)
            {
                action();
                return Task.CompletedTask;
            }

            return dispatcher.InvokeAsync(action, priority).Task;
        }

        /// <summary>
        /// Runs the action now on the main thread and returns null; from another thread it is
        /// queued on the application's thread and the returned task completes when it has run.
        /// </summary>
        public static Task InvokeIfNotSTA(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            Dispatcher dispatcher = MainDispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
                return null;
            }

            return dispatcher.InvokeAsync(action, priority).Task;
        }
    }
}
