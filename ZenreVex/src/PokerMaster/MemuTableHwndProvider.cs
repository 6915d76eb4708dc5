/*
 * For a process whose name contains "memu", finds a window through its local connections. The
 * process's own connections whose two endpoints are both local, with nonzero ports, are taken from
 * one snapshot of the connection list. Then another process holding the matching end of each
 * connection is sought. The first such process with a nonzero main window handle wins.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Common;

namespace ZenreVex.PokerMaster
{
    public class MemuTableHwndProvider : TableHwndProvider
    {
        public LocalIpAdressHelper _LocalIpAdressHelper = new LocalIpAdressHelper();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool CanProvide(int processId)
        {
            return Process.GetProcessById(processId).ProcessName.ToLower().Contains("memu");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override nint LoadItem(int processId)
        {
            var localConnectionsProvider = new LocalConnectionsProvider();
            var localConnections = localConnectionsProvider.GetLocalConnectionsList();

            var mainProcessConnections = localConnections.Where(
                x => x.ProcessId == processId && _LocalIpAdressHelper.IsLocal(x.LocalAddress.Ip)
                                                                     && x.LocalAddress.Port != 0
                                                                     && x.OuterAddress.Port != 0
                                                                     && _LocalIpAdressHelper.IsLocal(x.OuterAddress.Ip)
            ).ToList();

            foreach (var connection in mainProcessConnections)
            {
                // Connects gets the outer address first, which selects the other end of the same
                // local link; filtering out processId drops the process's own entries.
                var connectedSubprocesses = localConnections.Where(x => x.Connects(connection.OuterAddress, connection.LocalAddress) && x.ProcessId != processId).ToList();
                foreach (var connectedSubprocess in connectedSubprocesses)
                {
                    var subprocessHwnd = Process.GetProcessById(connectedSubprocess.ProcessId).MainWindowHandle;

                    if (subprocessHwnd != IntPtr.Zero)
                        return subprocessHwnd;
                }
            }
            
            // Zero is returned when no connection passes the filter or no connected process has a
            // main window.
            return IntPtr.Zero;
        }
    }
}
