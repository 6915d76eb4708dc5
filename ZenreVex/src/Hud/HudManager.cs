using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using CalsaLia.PokerMasterCore.Services;
using Common;
using ZenreVex.Common;
using ZenreVex.Import;
using ZenreVex.Live;
using ZenreVex.ParseAndProcess;
using ZenreVex.PokerMaster;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The HUDs of the open tables. MainWindow creates it and hands it the poker clients' message
    /// sequences and the PartyPoker caption hands; it takes the auto-imported hands (HandAutoImported)
    /// and the PokerMaster live hands (LiveModule.HandReceived) itself. Each table window gets one
    /// TableHudManager; its work runs in order on a thread of its own (the HUD waits for the UI
    /// thread, so it must not run there). A table whose window is gone loses its HUD.
    /// </summary>
    public class HudManager : IDisposable
    {
        private static readonly TimeSpan ClosedTablesCheckInterval = TimeSpan.FromSeconds(2);

        private readonly object _sync = new object();
        private readonly Dictionary<IntPtr, TableEntry> _tables = new Dictionary<IntPtr, TableEntry>();
        private readonly Dictionary<SourceDestination, IntPtr> _pokerMasterTables = new Dictionary<SourceDestination, IntPtr>();
        private readonly TableHwndProvider[] _pokerMasterTableProviders = { new MemuTableHwndProvider(), new MomoTableHwndProvider() };
        private readonly Timer _closedTablesTimer;
        private bool _isDisposed;

        private class TableEntry
        {
            public TableHudManager Manager;
            public Task Work = Task.CompletedTask;
        }

        public HudManager(Window mainWindow)
        {
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHandAutoImported);
            if (Workflow.IsInitialized<LiveModule>())
                Workflow.Get<LiveModule>().HandReceived += OnLiveHandReceived;
            _closedTablesTimer = new Timer(_ => RemoveClosedTables(), null, ClosedTablesCheckInterval, ClosedTablesCheckInterval);
            Workflow.EventAggregator.GetEvent<StatPageItemMovedInHud>().Subscribe(OnStatPageItemMoved);
            Workflow.EventAggregator.GetEvent<HudMenuMoved>().Subscribe(OnHudMenuMoved);
            mainWindow.Closed += (s, e) => Dispose();
        }

        private int TablesCount
        {
            get { lock (_sync) return _tables.Count; }
        }

        public void OnDynamicMessagesReceived(DynamicMessagesSequence sequence)
        {
            Enqueue(sequence.TableHwnd, sequence.Room, x => x.HandleDynamicMsg(sequence));
        }

        public void OnPartyPokerDynamicHandReceived(Hand hand, int handInstance)
        {
            LogSessions.Hud.LogMessage($"PartyPoker caption hand #{hand.GameNumber} ({handInstance}) at table {hand.TableHwnd}");
            Enqueue(hand.TableHwnd, hand.Room, x => x.HandleDynamicHand(hand));
        }

        /// <summary>A hand of an open table, just imported: the HUD shows it and its showdown.</summary>
        public void OnHandAutoImported(Hand hand)
        {
            try
            {
                if (hand.InitTableHwnd().TableHwnd == IntPtr.Zero)
                    return;
            }
            catch (Exception ex)
            {
                LogSessions.Hud.LogExceptionUnique("in HudManager.OnHandAutoImported", ex);
                return;
            }

            Enqueue(hand.TableHwnd, hand.Room, x =>
            {
                x.OnHandAutoImported(hand);
                var showdown = ShowdownHudInfo.FromHand(hand);
                if (showdown != null && x.IsHudCreated)
                    x.HandleNewShowdownInfo(showdown);
            });
        }

        /// <summary>A PokerMaster hand the licence lets the HUD show, at the emulator window that carries its connection.</summary>
        public void OnLiveHandReceived(object sender, LiveHandEventArgs e)
        {
            var hand = e.Hand;
            try
            {
                if (hand.TableHwnd == IntPtr.Zero)
                    hand.TableHwnd = FindPokerMasterTable(e.Connection);
            }
            catch (Exception ex)
            {
                LogSessions.PokerMaster?.LogExceptionUnique("in HudManager.OnLiveHandReceived", ex);
                return;
            }

            Enqueue(hand.TableHwnd, hand.Room, x =>
            {
                x.HandleDynamicHand(hand);
                var showdown = e.IsHandCompleted ? ShowdownHudInfo.FromHand(hand) : null;
                if (showdown != null && x.IsHudCreated)
                    x.HandleNewShowdownInfo(showdown);
            });
        }

        /// <summary>A dragged HUD panel keeps its new place (per room, table size, seat and item).</summary>
        private void OnStatPageItemMoved(StatPageItemMovedInHudEventArgs e)
        {
            HudDeltaHelper.AddDelta(e.StatPageItemViewLogical.HudDeltaParams, e.Delta);
        }

        private void OnHudMenuMoved(HudMenuMovedEventArgs e)
        {
            HudDeltaHelper.AddDelta(e.HudMenuLogical.HudDeltaParams, e.Delta);
        }

        private IntPtr FindPokerMasterTable(SourceDestination connection)
        {
            if (connection == null)
                return IntPtr.Zero;
            lock (_pokerMasterTables)
                if (_pokerMasterTables.TryGetValue(connection, out var known))
                    return known;

            var processId = Workflow.Get<INetworkConnectionProcessProvider>().GetProcessId(
                new IPEndPoint(IPAddress.Parse(connection.IPSource), connection.PortSource),
                new IPEndPoint(IPAddress.Parse(connection.IPDestination), connection.PortDestination));
            var provider = _pokerMasterTableProviders.FirstOrDefault(x => x.CanProvide(processId));
            var hwnd = provider == null ? IntPtr.Zero : (IntPtr)provider.LoadItem(processId);
            if (hwnd != IntPtr.Zero)
                lock (_pokerMasterTables)
                    _pokerMasterTables[connection] = hwnd;
            return hwnd;
        }

        private void Enqueue(IntPtr tableHwnd, Rooms room, Action<TableHudManager> work)
        {
            if (tableHwnd == IntPtr.Zero)
            {
                LogSessions.Hud.LogWarning($"A {room} hand without a table window has no HUD");
                return;
            }

            int count = 0;
            lock (_sync)
            {
                if (_isDisposed)
                    return;
                if (!_tables.TryGetValue(tableHwnd, out var table))
                {
                    _tables.Add(tableHwnd, table = new TableEntry { Manager = new TableHudManager(tableHwnd, room) });
                    count = _tables.Count;
                }
                table.Work = table.Work.ContinueWith(_ => Run(table.Manager, work), TaskScheduler.Default);
            }

            if (count > 0)
                HudTelemetry.OnTablesCountChanged(count);
        }

        private static void Run(TableHudManager manager, Action<TableHudManager> work)
        {
            try
            {
                work(manager);
            }
            catch (Exception ex)
            {
                LogSessions.Hud.LogExceptionUnique("in HudManager, table " + manager.TableHwnd, ex);
            }
        }

        private void RemoveClosedTables()
        {
            try
            {
                List<IntPtr> closed;
                lock (_sync)
                    closed = _tables.Keys.Where(x => WinApiHelper.GetClientArea(x) == null).ToList();
                if (closed.Count > 0)
                    RemoveTables(closed);
            }
            catch (Exception ex)
            {
                LogSessions.Hud.LogExceptionUnique("in HudManager.RemoveClosedTables", ex);
            }
        }

        private void RemoveTables(List<IntPtr> tableHwnds)
        {
            lock (_sync)
                foreach (var hwnd in tableHwnds)
                {
                    var table = _tables[hwnd];
                    _tables.Remove(hwnd);
                    table.Work.ContinueWith(_ => Run(table.Manager, x => x.Dispose()), TaskScheduler.Default);
                    Workflow.Get<TablesPsdCache>()?.RemoveTable(hwnd);
                    lock (_pokerMasterTables)
                        foreach (var connection in _pokerMasterTables.Where(x => x.Value == hwnd).Select(x => x.Key).ToList())
                            _pokerMasterTables.Remove(connection);
                }

            HudTelemetry.OnTablesCountChanged(TablesCount);
        }

        public void Dispose()
        {
            List<IntPtr> all;
            lock (_sync)
            {
                if (_isDisposed)
                    return;
                _isDisposed = true;
                all = _tables.Keys.ToList();
            }

            _closedTablesTimer.Dispose();
            if (Workflow.IsInitialized<LiveModule>())
                Workflow.Get<LiveModule>().HandReceived -= OnLiveHandReceived;
            RemoveTables(all);
        }
    }
}
