/*
 * Starts the WPF application in a fixed order. It applies a configured UI culture, then checks the
 * .NET runtime, the OS bitness against the bundled PgSQL directory, and whether another instance
 * is running; each failed check shuts down and returns before anything else is set up. It then
 * hooks the three unhandled-exception sources, registers the dispatcher and a GC notifier with
 * Workflow, switches to explicit shutdown, and hands over to the splash-screen loading sequence.
 * Both exception handlers share ApplicationHelper.IsUnhandledExceptionCatched so that only the
 * first fatal error shows the critical dialog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Threading;
using Common;
using ConvertFrom2_0Lib;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Telemetry;
using Microsoft.Practices.Prism;

namespace CalsaLia
{
    public partial class App
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            ZenreVex.Common.LanguageHelper.OnPreviewApplicatonLoading();
            // Any configured language other than Languages.en_US maps to "ru"; for example, en_US
            // becomes "en-US" for both the formatting culture and the UI culture of this thread.
            if (ConfigLanguage.I.CustomLanguage != null)
            {
                var lang = ConfigLanguage.I.CustomLanguage.Value == Languages.en_US ? "en-US" : "ru";
                Thread.CurrentThread.CurrentCulture = new CultureInfo(lang);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);

                // This gives every FrameworkElement a default Language taken from the chosen
                // culture, so that WPF bindings format numbers and dates with it rather than with
                // WPF's en-US default.
                FrameworkElement.LanguageProperty
                    .OverrideMetadata(typeof(FrameworkElement),
                        new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
            }

            // The dialog blocks until it is closed. Clicking the link opens it through the shell
            // and shuts down. Closing the window without clicking falls through to
            // Current?.Shutdown.
            if (!DotNetVersionHelper.Is46RCOrHigher())
            {
                var h = new Hyperlink(new Run(".Net Framework 4.6")) { NavigateUri = new Uri("http://www.google.com/?gws_rd=cr,ssl&ei=CJxOVuD1IYKLuwSsm4CACw#q=.net+framework+4.6") };
                h.RequestNavigate += (sender1, e1) =>
                {
                    Process.Start(e1.Uri.ToString());
                    ApplicationHelper.ShutDown();
                };

                var wn = new Window { Content = new TextBlock { FontSize = 18, Margin = new Thickness(20) }.WithInlines(new Run("Please, install "), h), SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterScreen };
                wn.ShowDialog();

                Current?.Shutdown();
                return;
            }

            // On a 32-bit OS, startup goes on only if the bundled PgSQL bin directory exists.
            if (!Environment.Is64BitOperatingSystem && !Directory.Exists(PgBundledServerHelper.PgsqlBinDirectory))
            {
                MessageBox.Show("32bit OS is not supported by this instanse. Please, download 32bit installer of CalsaLia");
                ApplicationHelper.ShutDown();
                return;
            }

            if (ApplicationInstanceHelper.IsAnotherInstanceExisted(5000))
            {
                MessageBox.Show("Another process of \"CalsaLia.exe\" running.");
                Current.Shutdown();
                return;
            }

            // UI-thread exceptions go to the dispatcher handler. Exceptions reported by
            // UnhandledExceptionMonitor and unobserved task exceptions both reach the background
            // handler.
            this.Dispatcher.UnhandledException += this.Dispatcher_UnhandledException;
            UnhandledExceptionMonitor.UnhandledException += this.UnhandledExceptionMonitor_UnhandledException;
            TaskScheduler.UnobservedTaskException += this.TaskScheduler_UnobservedTaskException;
            Workflow.RegisterInstance(Current.Dispatcher);
            Workflow.RegisterInstance(new GCNotifier(new GCLogger(), 50));

            // Explicit shutdown keeps the process alive when the splash screen, the only window at
            // that point, closes before MainWindow opens. From here on, only explicit calls such
            // as ApplicationHelper.ShutDown end the app.
            Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            // As an async void method, this is not awaited: OnStartup returns at its first await.
            // Any exception it throws is raised on the dispatcher's context, so
            // Dispatcher_UnhandledException handles it.
            this.StartApplicationWithSplashScreen();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void StartApplicationWithSplashScreen()
        {
            Telemetric.TrackEvent(ZenreVex.Telemetry.TeleEvents.ApplicationStarted);
            var splashScreenViewModel = new SplashScreenViewModel();
            var splashScreenWindow = new SplashScreen { DataContext = splashScreenViewModel };
            splashScreenWindow.Show();

            var loadProtoStopwatch = Stopwatch.StartNew();
            ModelModule.LoadProtoMetadata();
            // Filters of 2.0 (Config\Filters) are converted once, before the first start of this
            // version makes the filters' folder and loads them.
            if (Directory.Exists(Environment.CurrentDirectory + "\\Config\\Filters") && !Directory.Exists(PathsProvider.GetAbsoluteDir<Filter>()))
                FilterConverter.ConvertFilters();
            loadProtoStopwatch.Stop();
            // Records the time ModelModule.LoadProtoMetadata and the 2.0 filters' conversion take,
            // in milliseconds, under the ConvertionFromOldTime metric.
            Telemetric.Main.TrackMetric(ZenreVex.Telemetry.TeleMetrics.ConvertionFromOldTime, loadProtoStopwatch.ElapsedMilliseconds);

            // If the loader reports success, the splash closes and the main window opens. If it
            // reports failure, the app shuts down explicitly, because closing windows alone would
            // not end it.
            if (await ZenreVex.Loader.LoadAsync(splashScreenViewModel))
            {
                splashScreenWindow.Close();

                var window = new MainWindow
                {
                    DataContext = new MainWindowViewModel()
                };
                window.Show();
            }
            else
            {
                ApplicationHelper.ShutDown();
            }
        }

        #region Unhandled exceptions handlers

        /// <summary>
        /// Passes the task's exception into the same fatal path used for background-thread errors.
        /// </summary>
        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            UnhandledExceptionMonitor_UnhandledException(e.Exception);
        }

        /// <summary>
        /// The flag is set first so that Dispatcher_UnhandledException ignores any later error.
        /// During shutdown the error is only logged. Otherwise, telemetry is flushed before the
        /// dialog so the report is sent even if the process ends while the dialog is open.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnhandledExceptionMonitor_UnhandledException(Exception ex)
        {
            ApplicationHelper.IsUnhandledExceptionCatched = true;
            if (ApplicationHelper.IsShuttingDown)
            {
                ((Session)LogSessions.Main).LogException("Unhanlded exception while shutting down in a background thread", ex);
                return;
            }

            LogSessions.Main.LogException("Unhandled exception in background thread", ex, Level.Fatal);

            Telemetric.Main.TrackException(ex, new Dictionary<string, string>{{"Is Fatal", "true"} });

            Telemetric.Main.Flush();

            // The dialog is created on the dispatcher at Send priority. When a task is returned,
            // Wait blocks this thread until the dialog closes, so ShutDown runs only after the
            // user dismisses it.
            DispatcherHelper.InvokeIfNotSTA(() =>
                {
                    var window = new CriticalErrorDialogWindow();
                    var viewModel = new CriticalErrorDialogViewModel(ex);
                    window.DataContext = viewModel;
                    window.Topmost = true;
                    window.ShowDialog();
                }, DispatcherPriority.Send)?.Wait();

            ApplicationHelper.ShutDown();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            var ex = e.Exception;

            // Once a fatal error has been handled, later ones return here without setting Handled,
            // so the dispatcher's default handling applies to them.
            if (ApplicationHelper.IsUnhandledExceptionCatched)
                return;

            ApplicationHelper.IsUnhandledExceptionCatched = true;
            if (ApplicationHelper.IsShuttingDown)
            {
                ((Session)LogSessions.Main).LogException("Unhanlded exception while shutting down in the main thread", ex);
                e.Handled = true;
                return;
            }

            LogSessions.Main.LogException("Unhandled exception in main thread", ex, Level.Fatal);

            Telemetric.Main.TrackException(ex, new Dictionary<string, string> { { "Is Fatal", "true" } });

            Telemetric.Main.Flush();
            // Marking the exception handled before ShowDialog keeps the dispatcher running, so the
            // modal error dialog can pump messages until the user closes it and ShutDown follows.
            e.Handled = true;

            var window = new CriticalErrorDialogWindow();
            var viewModel = new CriticalErrorDialogViewModel(ex);
            window.DataContext = viewModel;
            window.Topmost = true;
            window.ShowDialog();
            ApplicationHelper.ShutDown();
        }

        #endregion
    }
}
