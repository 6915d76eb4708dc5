/*
 * Finds which local process owns a network connection, given as a source and destination endpoint
 * pair, and caches the answer. GetProcessId first looks in a cache of resolved entries and checks
 * that the cached process still runs under the same name; on a miss it calls LoadProcessId.
 * LoadProcessId searches a cached snapshot of the local connection table and reloads the snapshot
 * from LocalConnectionsProvider only when no row matches or the row's process id is 0. Both caches
 * are guarded by one lock, and the lock is reentrant, so GetProcessId can call LoadProcessId while
 * holding it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using Common;
using Gurock.SmartInspect;
using JalriVo;

namespace ZenreVex.Common
{
    public class NetworkConnectionProcessProvider : INetworkConnectionProcessProvider
    {
        private readonly Session _sessionMain;
        /// <summary>
        /// Resolved entries, added only after a process lookup succeeds, so a failed lookup leaves
        /// no entry behind.
        /// </summary>
        private readonly List<NetworkConnectionProcessInfo> _cache = new List<NetworkConnectionProcessInfo>();
        /// <summary>
        /// Guards both _cache and _localIpConnections, so a reload of the table never interleaves
        /// with a cache read or removal.
        /// </summary>
        private readonly object _cacheSync = new object();

        private Dictionary<int, int> _cachedProcessIds;

        // LocalIPconnections cached
        // Required to find a given connection 
        private List<LocalIPConnection> _localIpConnections = new List<LocalIPConnection>();

        /// <summary>
        /// ProcessId reads Process.Id on each access, so every entry needs its Process set.
        /// </summary>
        public class NetworkConnectionProcessInfo
        {
            public Process Process;
            public int ProcessId => Process.Id;

            public IPPort Source;
            public IPPort Destination;
        }

        /// <summary>
        /// Errors propagate to the caller: InvalidOperationException from LoadProcessId when no
        /// usable row exists, or ArgumentException from Process.GetProcessById when that id no
        /// longer runs.
        /// </summary>
        public int GetProcessId(IPEndPoint source, IPEndPoint destination)
        {
            NetworkConnectionProcessInfo info;

            lock (_cacheSync)
            {
                info =
                    _cache.FirstOrDefault(
                        x => x.Destination.Equals(destination) && x.Source.Equals(source));

                // check if cached process is still running
                // connection can be cached but process has been closed
                // check if Name is the same !
                if (info != null && !IsProcessAlive(info))
                {
                    // Removal is by process id, so every cached entry and table row of that
                    // process goes, not just this connection, and the next lookup reloads the
                    // table.
                    RemoveFromCache(info.ProcessId);
                    info = null;
                }

                if (info == null)
                {
                    // If GetProcessById throws here, the Add below is skipped and the cache is
                    // unchanged.
                    info = new NetworkConnectionProcessInfo
                    {
                        Source = new IPPort(source),
                        Destination = new IPPort(destination),
                        Process = Process.GetProcessById(LoadProcessId(source, destination))
                    };

                    _cache.Add(info);
                }
            }

            return info.ProcessId;
        }

        public void RemoveFromCache(int processId)
        {
            lock (_cacheSync)
            {
                _cache.RemoveAll(x => x.ProcessId == processId);
                // Dropping the table rows too means a later lookup for this process cannot be
                // answered from a stale snapshot.
                _localIpConnections.RemoveAll(x => x.ProcessId == processId);
            }
        }

        private bool IsProcessAlive(NetworkConnectionProcessInfo connection)
        {
            try
            {
                // Comparing names catches a reused id: if id 1234 now belongs to a process with a
                // different name, the entry counts as dead.
                return Process.GetProcessById(connection.ProcessId).ProcessName == connection.Process.ProcessName;
            }
            catch (Exception ex)
            {
                _sessionMain?.LogException("Failed to verify process. Probably the cached process has been closed.", ex);
                return false;
            }
        }

        public int LoadProcessId(IPEndPoint source, IPEndPoint destination)
        {
            LocalIPConnection tableRow;
            lock (_cacheSync)
            {
                // The cached snapshot is tried first, so the system table is queried only on a
                // miss.
                tableRow = _localIpConnections.FirstOrDefault(x => x.Connects(source, destination));

                // reload local ip connections
                if (tableRow == null || tableRow.ProcessId == 0)
                {
                    // Replaces the whole snapshot instead of merging, so rows of closed
                    // connections disappear.
                    _localIpConnections = new LocalConnectionsProvider().GetLocalConnectionsList().ToList();

                    // Only rows where both ports are non-zero are logged.
                    LogSessions.Main.LogString("LocalConnections",
                        _localIpConnections.Where(x => x.OuterAddress.Port != 0 && x.LocalAddress.Port != 0).AggregateToStr(x => x.ToString(), "\n"));

                    // find connection in list (string comprasion)
                    tableRow = _localIpConnections.FirstOrDefault(x => x.Connects(source, destination));

                    if (tableRow == null)
                        throw new InvalidOperationException(string.Format("Failed to find local ip connection for source={0} and destination = {1}", source.ToString(), destination.ToString()));
                }

                // Reached when a reloaded row still carries process id 0.
                if (tableRow.ProcessId == 0)
                    throw new InvalidOperationException(string.Format("ProcessId is 0 for local ip connection for source={0} and destination = {1}", source.ToString(), destination.ToString()));

                LogSessions.Main.LogMessage($"ProcessId ={tableRow.ProcessId} found for connection from {source} to {destination}");
                return tableRow.ProcessId;
            }
        }
    }
}
