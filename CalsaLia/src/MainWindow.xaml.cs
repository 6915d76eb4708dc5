/*
 * Receives game messages that other processes send to this WPF main window as WM_COPYDATA, decodes
 * them by their tag and passes the parsed result to the HUD manager. The constructor starts a
 * telemetry flush timer and creates the HUD manager, and OnSourceInitialized hooks WndProc into
 * the window's message loop. WndProc ignores every message until OnLoaded sets _isLoaded five
 * seconds after the window loads. Each accepted message goes through OnMsgReceived, or
 * OnPartyCaptionMsgReceived for one tag, which number it with the shared static counters and hand
 * it to _hudManager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using Gurock.SmartInspect;
using Common;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.FilterEditor;
using ZenreVex.Hud;
using ZenreVex.Import;
using static ZenreVex.Loader;
using ZenreVex.ParseAndProcess;
using ZenreVex.PopupHudEditor;
using ZenreVex.Telemetry;
using Microsoft.Practices.Prism.Events;

namespace CalsaLia
{
    
    public partial class MainWindow
    {
        /// <summary>
        /// Flushes telemetry every five minutes on a thread pool thread, independent of the UI
        /// thread.
        /// </summary>
        private readonly System.Timers.Timer _telemetricFlushTimer;
        /// <summary>
        /// Gate for WndProc: false until five seconds after load, so copy-data messages arriving
        /// earlier are dropped without processing.
        /// </summary>
        private bool _isLoaded;

        public const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// Value WndProc returns to the sender of the wnd8-tagged message; both this and wnd8 are
        /// set in the static constructor.
        /// </summary>
        private static IntPtr wnd1;
        private static IntPtr wnd8;

        private const int BUFSIZE = 4096;
        /// <summary>
        /// Shared scratch buffer that every raw-copy branch of WndProc copies the sender's bytes
        /// into before decoding.
        /// </summary>
        private readonly byte[] buff = new byte[BUFSIZE];
        private IDynamicHandHelper _dynamicHandHelper;
        private IRegHelper _regHelper;
        private ZenreVex.Hud.HudManager _hudManager;

        /// <summary>
        /// Running count of accepted messages across all tables; it is incremented before use, so
        /// the first IndexOverall assigned is 2.
        /// </summary>
        private static int _instance = 1;
        private static int _handInstance;
        private DateTime _previousMessageReceivedAt = DateTime.Now;
        /// <summary>
        /// Time of the last message handled per table window handle, used by the delay step in
        /// OnMsgReceived.
        /// </summary>
        private readonly Dictionary<IntPtr, DateTime> _lastProcessedMsgTimePerTableHwnd = new Dictionary<IntPtr, DateTime>(); 

        /// <summary>
        /// Starts application shutdown only once; if shutdown is already under way the close
        /// proceeds without calling it again.
        /// </summary>
        private void OnClosing(object sender, CancelEventArgs e)
        {
            if (!ApplicationHelper.IsShuttingDown)
            {
                ApplicationHelper.ShutDown();
            }
        }

        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes so the loaded logic runs only on the first Loaded event.
            Loaded -= OnLoaded;

            LoadingClock.Stop();

            // Telemetry, flush and the ApplicationLoaded publish run on a background task; the
            // method resumes only after they finish.
            await Task.Factory.StartNew(() =>
            {
                Telemetric.TrackEvent(TeleEvents.MainWindowLoaded,
                    new object[] { TeleMetrics.ApplicationLoadingTimeSec, LoadingClock.Elapsed.TotalSeconds });
                Telemetric.Main.Flush();
                Workflow.EventAggregator.GetEvent<ApplicationLoaded>().Publish(null);
            });

            await ((MainWindowViewModel)DataContext).NewsFeed.LoadAsync();

            // The continuation sets _isLoaded after a fixed five-second wait, which only starts
            // after the news feed has loaded.
            await Task.Delay(5000).ContinueWith<bool>(OnLoadDelayElapsed);

            LogSessions.Main.LogMessage("MAIN WINDOW LOADED");
        }

        private bool OnLoadDelayElapsed(Task task)
        {
            // Assigns and returns true; the returned value is not used by OnLoaded.
            return _isLoaded = true;
        }

        private void TryCloseWindow()
        {
            ImportStateProvider importStateProvider = Workflow.Get<ImportStateProvider>();

            // A missing import state provider counts as no import running.
            bool isManualImportRunning = importStateProvider != null && importStateProvider.IsManualImportRunning;

            bool areEditorWindowsActive = AppWindowsHelper.FindWindows(x => x is EditorWindow || x is 
            FilterEditorWindow || x is ZenreVex.Common.MultiEntityEditorWindow).Any();

            // Asks for confirmation only when a manual import or an editor window is open;
            // otherwise the window closes immediately.
            if (isManualImportRunning || areEditorWindowsActive)
            {
                MessageBoxResult result = Workflow.Get<IMessageDialogService>()
                    .ShowYesNoCancelDialog(ZenreVex.Properties.MainWindow.AreYouSureYouWantCloseApp, false);

                // Both No and Cancel keep the window open.
                if (result != MessageBoxResult.Yes)
                {
                    return;
                }
            }

            Close();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The hook needs the HwndSource, which exists only once the window has a native
            // handle; hence this is done here rather than in the constructor.
            var source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
                source.AddHook(WndProc);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam,
            IntPtr lParam, ref bool handled)
        {
            try
            {
                // Only WM_COPYDATA is inspected; lParam then points to a COPYDATASTRUCT owned by
                // the sender and valid only during this call.
                if(msg == WM_COPYDATA && _isLoaded)
                {
                    // Copies the struct header out of the sender's memory; the payload itself is
                    // still referenced through lpData.
                    var cds = (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));

                    if (cds.dwData == (IntPtr)66)
                    {
                        // cbData is a byte count, so halving it gives the UTF-16 character count;
                        // for example 40 bytes yields a 20-character string read directly from
                        // lpData.
                        string chatMessage = Marshal.PtrToStringUni(cds.lpData, cds.cbData / 2);
                        OnPartyCaptionMsgReceived(chatMessage);
                    }
                    else if (cds.dwData == wnd8)
                    {
                        try
                        {
                            Marshal.Copy(cds.lpData, buff, 0, cds.cbData);
                            string chatMessage = Encoding.Unicode.GetString(buff, 0, cds.cbData);
                            // handled is set only after a successful decode and dispatch, so a
                            // failure leaves the message to default processing.
                            OnMsgReceived(chatMessage, SideSoftware.PokerStars );

                            handled = true;
                        }
                        catch (Exception ex)
                        {
                            LogSessions.Hud.LogExceptionUnique("in MainWindow.WndProc", ex, null, Level.Warning);
                        }

                        // Returns wnd1 to the sender whether or not processing succeeded, since
                        // the inner catch swallows the error first.
                        return wnd1;
                    }
                    else if (cds.dwData == (IntPtr)81)
                    {
                        try
                        {
                            Marshal.Copy(cds.lpData, buff, 0, cds.cbData);
                            string chatMessage = Encoding.Unicode.GetString(buff, 0, cds.cbData);
                            OnMsgReceived(chatMessage, SideSoftware.PokerStars13);

                            handled = true;
                        }
                        catch (Exception ex)
                        {
                            LogSessions.Hud.LogExceptionUnique("in MainWindow.WndProc", ex, null, Level.Warning);
                        }

                        // Replies with 82 to the sender regardless of the inner outcome.
                        return new IntPtr(82);
                    }
                    else if (cds.dwData == (IntPtr)2184)
                    {
                        // From here on, branches have no inner try; exceptions reach the outer
                        // catch, handled stays false, and IntPtr.Zero is returned.
                        Marshal.Copy(cds.lpData, buff, 0, cds.cbData);
                        string chatMessage = Encoding.Unicode.GetString(buff, 0, cds.cbData);

                        OnMsgReceived(chatMessage, SideSoftware.PokerStarsEu);
                    }
                    else if (cds.dwData == (IntPtr)34946)
                    {
                        Marshal.Copy(cds.lpData, buff, 0, cds.cbData);
                        string chatMessage = Encoding.Unicode.GetString(buff, 0, cds.cbData);
                        OnMsgReceived(chatMessage, SideSoftware.CoinPoker);
                    }
                    else if (cds.dwData == (IntPtr)0xF117)
                    {
                        Marshal.Copy(cds.lpData, buff, 0, cds.cbData);
                        string chatMessage = Encoding.Unicode.GetString(buff, 0, cds.cbData);

                        OnMsgReceived(chatMessage, SideSoftware.OngameTexas);
                    }
                    else if (cds.dwData == (IntPtr)0x66)
                    {
                        Marshal.Copy(cds.lpData, buff, 0, cds.cbData);
                        // Each tag fixes the text encoding: Unicode branches decode UTF-16 bytes,
                        // others ASCII or code page 1252, matching what that sender writes.
                        string chatMessage = Encoding.ASCII.GetString(buff, 0, cds.cbData);
                        OnMsgReceived(chatMessage, SideSoftware.IPoker);
                    }
                    else if (cds.dwData == (IntPtr)0x102)
                    {
                        Marshal.Copy(cds.lpData, buff, 0, cds.cbData);
                        string chatMessage = Encoding.Unicode.GetString(buff, 0, cds.cbData);
                        OnMsgReceived(chatMessage, SideSoftware.WPN);
                    }
                    else if (cds.dwData == (IntPtr)0x112)
                    {
                        Marshal.Copy(cds.lpData, buff, 0, cds.cbData);
                        string chatMessage = Encoding.ASCII.GetString(buff, 0, cds.cbData);
                        OnMsgReceived(chatMessage, SideSoftware.Betfair);
                    }
                    else if (cds.dwData == (IntPtr)0x113)
                    {
                        Marshal.Copy(cds.lpData, buff, 0, cds.cbData);
                        string chatMessage = Encoding.ASCII.GetString(buff, 0, cds.cbData);
                        OnMsgReceived(chatMessage, SideSoftware.Winamax);
                    }
                    else if (cds.dwData == (IntPtr)0x200)
                    {
                        Marshal.Copy(cds.lpData, buff, 0, cds.cbData);
                        string chatMessage = Encoding.GetEncoding(1252).GetString(buff, 0, cds.cbData);
                        OnMsgReceived(chatMessage, SideSoftware.ACR);
                    }
                    else if (cds.dwData == (IntPtr)0x120)
                    {
                        Marshal.Copy(cds.lpData, buff, 0, cds.cbData);
                        string chatMessage = Encoding.ASCII.GetString(buff, 0, cds.cbData);
                        OnMsgReceived(chatMessage, SideSoftware.Wsop);
                    }
                }
            }
            catch(Exception ex)
            {
                // Logged once per distinct exception at warning level so a sender that keeps
                // failing does not flood the log.
                LogSessions.Hud.LogExceptionUnique("in MainWindow.WndProc", ex, null, Level.Warning);
            }

            return IntPtr.Zero;
        }

        public void OnMsgReceived(string msg, SideSoftware sideSoftware)
        {
            Session session = LogSessions.Hud;

            session.EnterMethod("OnMsgReceived");

            try
            {
                // Parsing is per software; a null result means the text was not recognised and the
                // message is dropped after logging.
                IDynamicMessageData dynamicMessageData = DynamicMessageParser.Parse(msg, sideSoftware);

                if (dynamicMessageData == null)
                {
                    session.LogError($"Can't parse message {sideSoftware.ToAbbr()} = {msg}");
                    session.LeaveMethod("OnMsgReceived");
                    return;
                }

                // The counter is only bumped for parsed messages, so IndexOverall counts accepted
                // traffic, not raw WM_COPYDATA calls.
                _instance++;

                session.LogString(sideSoftware.ToAbbr(), $"#{_instance}, {dynamicMessageData}");

                _previousMessageReceivedAt = DateTime.Now;

                List<IDynamicMessageData> earlyActions;

                // Returns false for actions seen before the hand start; any buffered early actions
                // are returned in earlyActions to be sent along with this message.
                bool isMessageAccepted =
                    EarlyActionsManager.OnMessageReceived(dynamicMessageData, out earlyActions);

                if (!isMessageAccepted)
                {
                    session.LogMessage($"Action skipped because StartHand has not been received yet {dynamicMessageData}");
                    session.LeaveMethod("OnMsgReceived");
                    return;
                }

                if (earlyActions != null)
                {
                    session.LogMessage($"Early actions detected for gamenumber={dynamicMessageData.GameNumber}\n{earlyActions.AggregateToStr(x => x.ToString(), "\n")}");
                }

                // IndexOnTable comes from a per-table counter kept elsewhere, while IndexOverall
                // is this window's global counter.
                var dynamicMessagesSequence = new DynamicMessagesSequence(dynamicMessageData, earlyActions, sideSoftware)
                {
                    IndexOverall = _instance,
                    IndexOnTable = DynamicMessagesIndexManager.GetIndexOnTable(dynamicMessageData.TableHwnd)
                };

                #region Delay
                DateTime dt;
                // dt holds the previous time for this table before the record is overwritten
                // below, so the gap measured is between consecutive messages.
                bool gotRecord = _lastProcessedMsgTimePerTableHwnd.TryGetValue(dynamicMessagesSequence.TableHwnd, out dt);

                if (gotRecord)
                {
                    _lastProcessedMsgTimePerTableHwnd[dynamicMessagesSequence.TableHwnd] = DateTime.Now;

                    var previousForBlock = DateTime.Now - dt;

                    // If two messages for the same table arrive under 1 ms apart, the UI thread
                    // blocks for 10 ms; for example a message 0.4 ms after the last one waits 10
                    // ms before reaching the HUD manager.
                    if (previousForBlock.TotalMilliseconds < 1)
                    {
                        Task.Delay(10).Wait();
                    }
                }
                else
                {
                    // First message for a table only records the time; no delay applies.
                    _lastProcessedMsgTimePerTableHwnd.Add(dynamicMessagesSequence.TableHwnd, DateTime.Now);
                }
                #endregion

                // The HUD manager is created in the constructor, so this call depends on
                // construction having completed.
                _hudManager.OnDynamicMessagesReceived(dynamicMessagesSequence);
            }
            catch (Exception ex)
            {
                session.LogException($"in MainWindow.OnMsgReceived\n{msg}", ex);
            }

            session.LeaveMethod("OnMsgReceived");
        }

        public void OnPartyCaptionMsgReceived(string msg)
        {
            Session session = LogSessions.Hud;

            session.EnterMethod("OnPartyCaptionMsgReceived");

            try
            {
                // The helper returns null until a message completes a hand, so most calls end
                // without touching the HUD.
                Hand hand = _dynamicHandHelper.OnReceived(msg);

                if (hand != null)
                {
                    _instance++;

                    // Wraps the raw text in a message sequence so downstream code sees the same
                    // shape as other sites, with no early actions.
                    hand.DynamicMessage = new DynamicMessagesSequence(new DynamicHandHistoryMessageData
                    {
                        OriginalMessage = msg,
                        GameNumber = hand.GameNumber,
                        TableHwnd = hand.TableHwnd
                    }, null, SideSoftware.PartyPoker)
                    {
                        IndexOverall = _instance,
                    };

                    // _handInstance is post-incremented, so the first hand is passed 1 and the
                    // counter then becomes 2.
                    _hudManager.OnPartyPokerDynamicHandReceived(hand, _handInstance++);
                }
            }
            catch (Exception ex)
            {
                LogSessions.Hud.LogExceptionUnique($"in MainWindow.OnPartyCaptionMsgReceived\n{msg}", ex, null, Level.Warning);
            }

            session.LeaveMethod("OnPartyCaptionMsgReceived");
        }

        public MainWindow()
        {
            // 1000 * 60 * 5 ms is 300000 ms, five minutes.
            _telemetricFlushTimer = new System.Timers.Timer(1000 * 60 * 5);
            _telemetricFlushTimer.Elapsed += (s, e) => Telemetric.Main.Flush();
            _telemetricFlushTimer.Start();

            InitializeComponent();
            Loaded += OnLoaded;
            _dynamicHandHelper = Workflow.Get<IDynamicHandHelper>();
            // The HUD manager receives this window, and OnMsgReceived and
            // OnPartyCaptionMsgReceived both depend on it.
            _hudManager = new HudManager(this);
            
            // Publishes this instance through Workflow before the Closing handler is attached.
            Workflow.MainWindow = this;
            Closing += OnClosing;
        }

        #region Copy data struct

        /// <summary>
        /// Sequential layout mirrors the Win32 COPYDATASTRUCT: a pointer-sized tag, a 32-bit byte
        /// count, then the data pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }
        #endregion

        static MainWindow()
        {
            // Both handles get the same value, so the wnd8 branch of WndProc replies with the same
            // number it matched on.
            wnd1 = (IntPtr)0x101;
            wnd8 = (IntPtr)0x101;
            _instance = 1;
            _handInstance = 1;
        }
    }
}
