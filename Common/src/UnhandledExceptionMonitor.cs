using System;

namespace Common
{
    /// <summary>
    /// Reports exceptions that nothing caught on any thread of the process (AppDomain.UnhandledException).
    /// </summary>
    public static class UnhandledExceptionMonitor
    {
        private static Action<Exception> unhandledException;

        public static event Action<Exception> UnhandledException
        {
            add
            {
                // Both accessors use one lock, so the AppDomain event is hooked and unhooked
                // exactly once per change between none and some handlers.
                lock (typeof(UnhandledExceptionMonitor))
                {
                    // The AppDomain event is hooked only while at least one handler is subscribed.
                    if (unhandledException == null)
                        AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
                    unhandledException += value;
                }
            }
            remove
            {
                lock (typeof(UnhandledExceptionMonitor))
                {
                    unhandledException -= value;
                    if (unhandledException == null)
                        AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
                }
            }
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject can be a non-Exception object. It is then wrapped, with its text as
            // the message.
            unhandledException?.Invoke(e.ExceptionObject as Exception ?? new Exception(Convert.ToString(e.ExceptionObject)));
        }
    }
}
