/*
 * Owns the named SmartInspect logging sessions of the application. A fixed set of static category
 * sessions is created in the static constructor. Per-table, per-window-handle, per-player-table
 * and per-network-connection sessions are created on demand and cached in dictionaries. Enable
 * points SmartInspect at a named pipe and a rotating file under LogsDirectory and switches logging
 * on. Update then keeps each session's Active flag in step with ConfigLogging, both when Enable
 * runs and whenever that singleton changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using Common;
using Common.CompositeEvents;
using static Common.Workflow;
using Gurock.SmartInspect;
using CalsaLia.PokerMasterCore.Services;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    public class LogSessions
    {
        public static SessionAdvanced Main;
        public static SessionAdvanced Network;
        public static SessionAdvanced Import;
        public static SessionAdvanced AutoImport;
        public static SessionAdvanced Database;
        public static SessionAdvanced UserActions;
        public static SessionAdvanced Hud;
        /// <summary>
        /// Config logging actions
        /// </summary>
        public static SessionAdvanced Config;
        public static SessionAdvanced Replayer;
        public static SessionAdvanced RangeResearch;
        public static SessionAdvanced Notes;
        public static SessionAdvanced Editor;
        public static SessionAdvanced FilterEditor;
        public static SessionAdvanced SideSoftwareMessages;
        public static SessionAdvanced TrafficSniffer;
        public static SessionAdvanced PokerMaster;
        public static SessionAdvanced Live;

        /// <summary>
        /// Sessions cached by table name; GetSession(string) stores a null name under a placeholder
        /// key.
        /// </summary>
        private static Dictionary<string, SessionAdvanced> dicTableSessions;
        /// <summary>
        /// Sessions cached by table window handle; each session is named with the handle's numeric
        /// text.
        /// </summary>
        private static Dictionary<IntPtr, SessionAdvanced> dicTableHwndSessions;

        /// <summary>
        /// Keyed by the PlayerTable struct, so a lookup matches only when both the player and the
        /// table name are equal.
        /// </summary>
        private static Dictionary<PlayerTable, SessionAdvanced> dicPlayerTableSessions;

        /// <summary>
        /// GetPokerMasterSession guards this dictionary by locking the dictionary object itself
        /// rather than locker.
        /// </summary>
        private static Dictionary<SourceDestination, SessionAdvanced> dicPokerMasterSessions;
        

        /// <summary>
        /// Built from the current directory at type initialization, so a later change of
        /// Environment.CurrentDirectory does not move it.
        /// </summary>
        public static string LogsDirectory;
        /// <summary>
        /// Guards the table-name, window-handle and player-table dictionaries in the getters and in
        /// RemoveSession.
        /// </summary>
        static object locker;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static LogSessions()
        {
            Main = new SessionAdvanced(SiAuto.Si, "Main");
            Network = new SessionAdvanced(SiAuto.Si, "Network");

            Import = new SessionAdvanced(SiAuto.Si, "Import");
            AutoImport = new SessionAdvanced(SiAuto.Si, "AutoImport");
            Database = new SessionAdvanced(SiAuto.Si, "Database");
            UserActions = new SessionAdvanced(SiAuto.Si, "UserActions");
            Hud = new SessionAdvanced(SiAuto.Si, "Hud");
            Config = new SessionAdvanced(SiAuto.Si, "Config");
            Replayer = new SessionAdvanced(SiAuto.Si, "Replayer");
            RangeResearch = new SessionAdvanced(SiAuto.Si, "RangeResearch");
            Notes = new SessionAdvanced(SiAuto.Si, "Notes");
            Editor = new SessionAdvanced(SiAuto.Si, "Editor");
            FilterEditor = new SessionAdvanced(SiAuto.Si, "FilterEditor");
            SideSoftwareMessages = new SessionAdvanced(SiAuto.Si, "Messages");
            TrafficSniffer = new SessionAdvanced(SiAuto.Si, "TrafficSniffer");
            PokerMaster = new SessionAdvanced(SiAuto.Si, "PokerMaster");
            Live = new SessionAdvanced(SiAuto.Si, "Live");

            dicTableSessions = new Dictionary<string, SessionAdvanced>();
            dicTableHwndSessions = new Dictionary<IntPtr, SessionAdvanced>();
            dicPlayerTableSessions = new Dictionary<PlayerTable, SessionAdvanced>();
            dicPokerMasterSessions = new Dictionary<SourceDestination, SessionAdvanced>();

            LogsDirectory = Environment.CurrentDirectory + "\\logs";
            locker = new object();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Enable()
        {
            SiAuto.Si.AppName = "CalsaLia";
            // The directory has to exist before the file connection configured below can write
            // into it.
            DirectoryHelper.CreateIfNotExists(LogsDirectory);
            string logsFilepath = LogsDirectory + "\\logs.sil";
            // Two sinks: a named pipe for a live viewer, and a file capped at 1000 MB that rotates
            // weekly.
            SiAuto.Si.Connections = string.Format("pipe(), file(filename=\"{0}\", maxsize=\"{1}MB\", rotate=weekly)",
                logsFilepath, 1000);
            SiAuto.Si.Enabled = true;
            SiAuto.Main.ClearAll();

            // Applying the current config before subscribing sets the Active flags at once; the
            // subscription only fires on later changes.
            Update(ConfigLogging.I);
            EventAggregator.GetEvent<SingletonChanged<ConfigLogging>>().Subscribe(Update);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnStart()
        {
            Main.LogSystem();
            // The file name is relative, so the version is read from CalsaLia.exe in the current
            // directory.
            Main.LogString("Version", FileVersionInfo.GetVersionInfo("CalsaLia.exe").FileVersion);
            Main.LogObject("CurrentCulture", Thread.CurrentThread.CurrentCulture.ToString());
            Main.LogObject("CurrentUICulture", Thread.CurrentThread.CurrentUICulture.ToString());
            Main.LogString("Default language", LanguageHelper.GetDefaultLanguage().ToString());
            Main.LogString("Current Language", ConfigLanguage.I.Language.ToString());
        }

        /// <summary>
        /// Logs the received config as JSON, then sets Active flags from ConfigLogging.I. Hud and
        /// every cached table, handle and player-table session follow EnableHudLogging. AutoImport
        /// and Database follow their own flags. PokerMaster and every per-connection session follow
        /// IsPokerMasterLoggingEnabled. Sessions not named here keep whatever Active state they
        /// already have.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void Update(ConfigLogging config)
        {
            Main.LogString("ConfigLogging", JsonHelper.Serialize(config));
            Hud.Active = ConfigLogging.I.EnableHudLogging;
            dicTableSessions.Values.ForEach(x =>
            {
                x.Active = ConfigLogging.I.EnableHudLogging;
            });
            dicTableHwndSessions.Values.ForEach(x =>
            {
                x.Active = ConfigLogging.I.EnableHudLogging;
            });
            dicPlayerTableSessions.Values.ForEach(x =>
            {
                x.Active = ConfigLogging.I.EnableHudLogging;
            });
            AutoImport.Active = ConfigLogging.I.EnableAutoImportLogging;
            Database.Active = ConfigLogging.I.EnableDatabaseLogging;

            PokerMaster.Active = ConfigLogging.I.IsPokerMasterLoggingEnabled;
            dicPokerMasterSessions?.Values.ForEach(x =>
            {
                x.Active = ConfigLogging.I.IsPokerMasterLoggingEnabled;
            });
        }

        /// <summary>
        /// Returns the cached session for this player and table. On the first request it creates
        /// one under locker, named "nickname,table", with Active taken from EnableHudLogging. Later
        /// calls with an equal pair get the same instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SessionAdvanced GetSession(NicknameRoom player, string tableName)
        {
            SessionAdvanced ses;

            PlayerTable pt = new PlayerTable(player, tableName);
            lock (locker)
            {
                if (!dicPlayerTableSessions.TryGetValue(pt, out ses))
                {
                    dicPlayerTableSessions.Add(pt, ses = new SessionAdvanced(SiAuto.Si, player.Nickname + "," + tableName)
                    {
                        Active = ConfigLogging.I.EnableHudLogging
                    });
                }
            }

            return ses;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SessionAdvanced GetPokerMasterSession(JalriVo.PacketReceivedEventArgs e)
        {
            Dictionary<SourceDestination, SessionAdvanced> m = dicPokerMasterSessions;
            bool lockWasTaken = false;
            try
            {
                Monitor.Enter(m, ref lockWasTaken);
                SourceDestination sessionString = new SourceDestination(e.IPSource, e.Source.Port, e.IPDestination, e.Destination.Port);
                SessionAdvanced ses;
                if (!dicPokerMasterSessions.TryGetValue(sessionString, out ses))
                {
                    dicPokerMasterSessions.Add(sessionString, ses = new SessionAdvanced(SiAuto.Si,
                        $"PM {sessionString.IPSource}:{sessionString.PortSource}->{sessionString.PortDestination}"));
                    ses.Active = ConfigLogging.I.IsPokerMasterLoggingEnabled;
                }
                return ses;
            }
            finally
            {
                if (lockWasTaken) Monitor.Exit(m);
            }
        }

        /// <summary>
        /// Uses the same find-or-create pattern as GetSession, keyed by window handle under locker;
        /// a new session starts with Active taken from EnableHudLogging.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SessionAdvanced GetTableSession(IntPtr tableHwnd)
        {
            object m = locker;
            bool lockWasTaken = false;
            try
            {
                Monitor.Enter(m, ref lockWasTaken);
                SessionAdvanced ses;
                if (!dicTableHwndSessions.TryGetValue(tableHwnd, out ses))
                {
                    dicTableHwndSessions.Add(tableHwnd, ses = new SessionAdvanced(SiAuto.Si, tableHwnd.ToString())
                    {
                        Active = ConfigLogging.I.EnableHudLogging
                    });
                }
                return ses;
            }
            finally
            {
                if (lockWasTaken) Monitor.Exit(m);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SessionAdvanced GetSession(string tableName)
        {
            object m = locker;
            bool lockWasTaken = false;
            try
            {
                Monitor.Enter(m, ref lockWasTaken);
                SessionAdvanced ses;
                // Dictionary keys cannot be null, so every null table name shares the one session
                // stored under this placeholder.
                tableName = tableName ?? "Null TableNameMask";
                if (!dicTableSessions.TryGetValue(tableName, out ses))
                {
                    dicTableSessions.Add(tableName, ses = new SessionAdvanced(SiAuto.Si, tableName)
                    {
                        Active = ConfigLogging.I.EnableHudLogging
                    });
                }
                return ses;
            }
            finally
            {
                if (lockWasTaken) Monitor.Exit(m);
            }
        }

        /// <summary>
        /// Removes the first cache entry whose value is this session. It tries the table-name cache
        /// first and searches the player-table cache only if nothing was removed there. The
        /// window-handle and connection caches are not searched. The cast throws
        /// InvalidCastException when ses is not a SessionAdvanced.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveSession(Session ses)
        {
            object m = locker;
            bool lockWasTaken = false;
            try
            {
                Monitor.Enter(m, ref lockWasTaken);
                if (!dicTableSessions.RemoveFirstValue((SessionAdvanced)ses))
                {
                    dicPlayerTableSessions.RemoveFirstValue((SessionAdvanced)ses);
                }
            }
            finally
            {
                if (lockWasTaken) Monitor.Exit(m);
            }
        }

        /// <summary>
        /// Composite key for player-table sessions, compared with the default struct equality over
        /// both fields.
        /// </summary>
        private struct PlayerTable
        {
            public NicknameRoom Player;
            public string TableName;

            public PlayerTable(NicknameRoom player, string tableName)
            {
                Player = player;
                TableName = tableName;
            }
        }
    }
}
