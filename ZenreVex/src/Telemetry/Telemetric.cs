/*
 * Sends usage telemetry through one shared Application Insights client. The static constructor
 * configures that client once with session, user, version and device context. It also subscribes
 * to the application-closing and manual-import events, so those two are reported without any
 * caller. Event, metric and context-property names are string keys held in TeleEvents, TeleMetrics
 * and TeleProperties. Callers pass metrics to TrackEvent as alternating name/value arguments.
 * TrackEventOnce drops repeats of an event name for as long as the process runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;

using Common;
using Common.CompositeEvents;
using static Common.Workflow;

using ZenreVex.Hud;
using ZenreVex.Import;

using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Extensibility;

namespace ZenreVex.Telemetry
{
    public class Telemetric
    {
        public static TelemetryClient Main;

        public static HashSet<string> TrackedOneTimeEvents;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Telemetric()
        {
            Main = new TelemetryClient();
            Main.InstrumentationKey = "00000000-0000-0000-0000-000000000000";

            // A fresh GUID each time the type is initialized, so every run of the program reports
            // as its own session.
            Main.Context.Session.Id = Guid.NewGuid().ToString();
            Main.Context.User.Id = new FingerPrintProvider().GetFingerPrint();
            // User and account ids are both the fingerprint, so events from separate runs group
            // under one user for as long as the fingerprint stays the same.
            Main.Context.User.AccountId = Main.Context.User.Id;
            Main.Context.Component.Version = VersionProvider.VersionString.ToString();
            
            Main.Context.Device.Language = CultureInfo.InstalledUICulture.Name;
            Main.Context.Device.OperatingSystem = Environment.OSVersion.VersionString;
            // These are WPF device-independent sizes as doubles, so a scaled display can yield
            // something like "1536x864" or a fractional value instead of the physical pixel count.
            Main.Context.Device.ScreenResolution = SystemParameters.PrimaryScreenWidth + "x" + SystemParameters.PrimaryScreenHeight;
            // Reading TeleProperties.FingerPrint runs that class's static constructor first, so
            // the key is already set when it is used here as a dictionary index.
            SetContextProperty(TeleProperties.FingerPrint, new FingerPrintProvider().GetFingerPrint());

            // On closing, the event is sent with the HUD properties and then Flush pushes out
            // anything still buffered before the process exits, because queued items could
            // otherwise be lost.
            EventAggregator.GetEvent<ApplicationClosing>().Subscribe(x =>
            {
                Main.TrackEvent(TeleEvents.ApplicationClosing, HudTelemetry.GetProperties());
                Main.Flush();
            });

            EventAggregator.GetEvent<ManualImportStarted>().Subscribe(x => Main.TrackEvent(TeleEvents.ImportStarted));

            // The static constructor finishes before any other static member runs, so this set
            // exists before TrackEventOnce can be called.
            TrackedOneTimeEvents = new HashSet<string>();
        }

        /// <summary>
        /// The property is attached to every item Main sends afterwards. The client is returned so
        /// calls can be chained.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TelemetryClient SetContextProperty(string property, object value)
        {
            // A null value is stored as null; setting an existing property again overwrites it.
            Main.Context.Properties[property] = value?.ToString();
            return Main;
        }

        /// <summary>
        /// Metrics arrive as name, value, name, value. For example, TrackEvent(TeleEvents.HudShown,
        /// TeleMetrics.MaxTablesCount, 6) sends "Hud shown" with metric "Max tables count" = 6.0.
        /// Event properties are always null on this path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TelemetryClient TrackEvent(string eventName, params object[] metrics)
        {
            Main.TrackEvent(eventName, null, GetMetrics(metrics));
            return Main;
        }

        /// <summary>
        /// Only the first call for a given name is sent; the properties and metrics of later calls
        /// are discarded. The name is recorded before sending, so a send that throws is not
        /// retried.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TrackEventOnce(string eventName, Dictionary<string, string> properties = null, Dictionary<string, double> metrics = null)
        {
            if (!TrackedOneTimeEvents.Contains(eventName))
            {
                TrackedOneTimeEvents.Add(eventName);
                Main.TrackEvent(eventName, properties, metrics);
            }
        }

        /// <summary>
        /// Even indices must be string names and odd indices values convertible to double. An odd
        /// count throws IndexOutOfRangeException at the last name, a repeated name throws from Add,
        /// and a non-string name throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, double> GetMetrics(object[] values)
        {
            // Calling with no metric arguments gives an empty array, which ends up here and sends
            // the event with null metrics.
            if (values == null || values.Length == 0) return null;
            var dict = new Dictionary<string, double>();
            for(int i = 0; i < values.Length; i += 2)
            {
                // Invariant culture means a string value such as "1.5" always parses with a dot,
                // whatever the user's locale.
                dict.Add((string)values[i], Convert.ToDouble(values[i + 1], CultureInfo.InvariantCulture));
            }

            return dict;
        }
    }

    #region tele properties

    /// <summary>
    /// Key names for context properties. The fingerprint key, for instance, is passed to
    /// SetContextProperty, and these strings become the property names seen in the collected data.
    /// </summary>
    public class TeleProperties
    {
        public static string FingerPrint;
        public static string SerialKey;
        public static string PosgressPasswordType;

        public static string HasActiveTrial;
        public static string HasExpiredTrial;

        public static string HasSerialKey;
        public static string HasActiveSubscription;
        public static string HasExpiredSubsctiption;

        public static string NLMaxBB;
        public static string LimMaxBB;
        public static string TrnyMaxBuyIn;

        public static string SideTrackerAIDatabase;
        public static string SideTrackerDatabase;

        public static string IsImporting;
        public static string PgVersion;
        public static string UsesPokerMaster;
        public static string HasActivePokerMasterSubscription;
        public static string HasActivePokerMasterTrial;
        public static string HasExpiredPokerMasterTrial;
        public static string PokerMasterSubscriptionType;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TeleProperties()
        {
        }

        /// <summary>
        /// The fields are ordinary writable statics filled here, not constants. Editing a string
        /// renames the key it reports under, which separates new data from data sent by earlier
        /// runs.
        /// </summary>
        static TeleProperties()
        {
            FingerPrint = "Finger print";
            SerialKey = "Serial key";
            PosgressPasswordType = "Postgress password";
            HasActiveTrial = "Has active trial";
            HasExpiredTrial = "Has expired trial";
            HasSerialKey = "Has Serial Key";
            HasActiveSubscription = "Has active subscription";
            HasExpiredSubsctiption = "Has expired subscription";
            NLMaxBB = "NL max bb";
            LimMaxBB = "LIM max bb";
            TrnyMaxBuyIn = "Tourney max buy-in";
            SideTrackerAIDatabase = "Side tracker ai database";
            SideTrackerDatabase = "Side tracker database";
            IsImporting = "Is importing";
            PgVersion = "PostgreSQL version";
            UsesPokerMaster = "Uses PokerMaster";
            HasActivePokerMasterSubscription = "Has Active PokerMaster subscription";
            HasActivePokerMasterTrial = "Has Active PokerMaster trial";
            HasExpiredPokerMasterTrial = "Has Expired PokerMaster trial";
            PokerMasterSubscriptionType = "PokerMaster subscription type";
        }
    }

    #endregion

    #region tele metrics

    /// <summary>
    /// Metric names meant for the even-position arguments of TrackEvent.
    /// </summary>
    public class TeleMetrics
    {
        public static string ApplicationLoadingTimeSec;

        public static string PlayersInDatabaseCount;
        public static string FirstActivePlayerHandsCount;
        public static string SecondActivePlayerHandsCount;
        public static string ThirdActivePlayerHandsCount;
        public static string ReplayerCustomProfilesCount;
        public static string HandsInDatabaseTotal;

        public static string TrialDaysLeft;
        public static string DaysSubscriptionLeft;
        public static string DaysWhenSubscriptionExpired;
        public static string DaysPokerMasterSubscriptionLeft;
        public static string DaysPokerMasterTrialLeft;
        public static string MaxTablesCount;
        public static string MostOftenTablesCount;
        public static string MainRoom;
        public static string HandsPerSecond;
        public static string TotalHands;
        public static string ErrorsCount;

        public static string AvailableMemoryMb;
        public static string UsedMemoryMb;
        public static string ConvertionFromOldTime;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TeleMetrics()
        {
        }

        /// <summary>
        /// The unit in a name, such as sec, mb or ms, is the unit the value passed with that name
        /// should be in; GetMetrics converts it to double and does not scale it.
        /// </summary>
        static TeleMetrics()
        {
            ApplicationLoadingTimeSec = "App loading (sec)";

            PlayersInDatabaseCount = "Player in db count";
            FirstActivePlayerHandsCount = "First active player hands count";
            SecondActivePlayerHandsCount = "Second active player hands count";
            ThirdActivePlayerHandsCount = "Third active player hands count";
            ReplayerCustomProfilesCount = "Replayer custom profiles count";
            HandsInDatabaseTotal = "Hands in db total";
            TrialDaysLeft = "Trial days left";
            DaysSubscriptionLeft = "Days subscription left";
            DaysWhenSubscriptionExpired = "Days subscription expired";
            DaysPokerMasterSubscriptionLeft = "Days PokerMaster subscription left";
            DaysPokerMasterTrialLeft = "Days PokerMaster trial left";
            MaxTablesCount = "Max tables count";
            MostOftenTablesCount = "Most often tables count";
            MainRoom = "Main room";
            HandsPerSecond = "Hands per second";
            TotalHands = "Total hands";
            ErrorsCount = "Errors count";

            AvailableMemoryMb = "Available memory (mb)";
            UsedMemoryMb = "Used memory (mb)";
            ConvertionFromOldTime = "Convertion from old (ms)";
        }
    }

    #endregion

    #region tele events

    /// <summary>
    /// Event names. ApplicationClosing and ImportStarted are sent by Telemetric's own
    /// subscriptions, and the rest are passed by callers.
    /// </summary>
    public class TeleEvents
    {
        public static string ApplicationStarted;
        public static string MainWindowLoaded;
        public static string ConnectionToDbFailedOnStartUp;
        public static string StartupDbDialogFailed;
        public static string LoadingShutdownTimerElapsed;
        public static string ApplicationClosing;
        public static string HudShown;
        public static string EditorOpened;
        public static string FilterEditorOpened;
        public static string CustomFilterTested;
        public static string CustomFilterShownInEditorPreview;
        public static string ImportFromSideDatabaseStarted;
        public static string ImportStarted;
        public static string LightImportCompleted;
        public static string LightImportStopped;
        public static string BuildStatsCompleted;
        public static string BuildStatsStopped;
        public static string MemoryLimitReahed;
        public static string RunNotFromAdmin;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TeleEvents()
        {
        }

        /// <summary>
        /// TrackEventOnce tells events apart only by these strings, so two fields with identical
        /// text would count as one event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static TeleEvents()
        {
            ApplicationStarted = "Application started";
            MainWindowLoaded = "Main window loaded";
            ConnectionToDbFailedOnStartUp = "Connection to db failed on startup";
            StartupDbDialogFailed = "Database dialog failed on startup";
            LoadingShutdownTimerElapsed = "Loading shut down timer elapsed";
            ApplicationClosing = "Application closing";
            HudShown = "Hud shown";
            EditorOpened = "Editor opened";
            FilterEditorOpened = "Filter editor opened";
            CustomFilterTested = "Custom filter tested";
            CustomFilterShownInEditorPreview = "Custom filter shown in editors preview";
            ImportFromSideDatabaseStarted = "Import from side database started";
            ImportStarted = "Import started";
            LightImportCompleted = "Light import completed";
            LightImportStopped = "Light import stopped";
            BuildStatsCompleted = "Build stats completed";
            BuildStatsStopped = "Build stats stopped";
            MemoryLimitReahed = "Memory limit reached";
            RunNotFromAdmin = "Run not from admin";
        }
    }

    #endregion

    #region session metrics

    /// <summary>
    /// Declares no data and only a public parameterless constructor.
    /// </summary>
    public class SessionMetrics
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SessionMetrics()
        {
        }
    }

    #endregion
}
