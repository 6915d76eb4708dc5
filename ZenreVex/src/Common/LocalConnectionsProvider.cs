using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;

namespace ZenreVex.Common
{
    /// <summary>
    /// Reads the system's IPv4 TCP connection table with the owning process of each socket
    /// (iphlpapi GetExtendedTcpTable; Windows only).
    /// </summary>
    public class LocalConnectionsProvider
    {
        /// <summary>
        /// iphlpapi values: IPv4, all TCP states with owning PID, and the insufficient-buffer error
        /// code.
        /// </summary>
        private const int AF_INET = 2;
        private const int TCP_TABLE_OWNER_PID_ALL = 5;
        private const int ERROR_INSUFFICIENT_BUFFER = 122;

        /// <summary>
        /// The fields match the native row in order and width: six 4-byte values, 24 bytes per row.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct MIB_TCPROW_OWNER_PID
        {
            public uint State;
            public uint LocalAddr;
            public uint LocalPort;
            public uint RemoteAddr;
            public uint RemotePort;
            public uint OwningPid;
        }

        [DllImport("iphlpapi.dll", SetLastError = true)]
        private static extern int GetExtendedTcpTable(IntPtr pTcpTable, ref int dwOutBufLen, bool sort, int ipVersion, int tblClass, int reserved);

        public IEnumerable<LocalIPConnection> GetLocalConnectionsList()
        {
            var size = 0;
            // With a null buffer, the call only writes the size it needs into size.
            GetExtendedTcpTable(IntPtr.Zero, ref size, false, AF_INET, TCP_TABLE_OWNER_PID_ALL, 0);
            var connections = new List<LocalIPConnection>();
            while (true)
            {
                var table = Marshal.AllocHGlobal(size);
                try
                {
                    var result = GetExtendedTcpTable(table, ref size, false, AF_INET, TCP_TABLE_OWNER_PID_ALL, 0);
                    // The table can grow between the two calls; the second call then reports the new size.
                    if (result == ERROR_INSUFFICIENT_BUFFER)
                        continue;
                    // Any other non-zero result is raised as a Win32Exception with that code.
                    if (result != 0)
                        throw new Win32Exception(result);

                    // The table starts with a 4-byte row count, followed by the rows back to back.
                    var count = Marshal.ReadInt32(table);
                    var rowPtr = table + 4;
                    var rowSize = Marshal.SizeOf<MIB_TCPROW_OWNER_PID>();
                    for (var i = 0; i < count; i++, rowPtr += rowSize)
                    {
                        var row = Marshal.PtrToStructure<MIB_TCPROW_OWNER_PID>(rowPtr);
                        // The addresses are passed to IPAddress(long) unchanged, since both keep
                        // network byte order. Ports go through ToPort: port 80 is stored as 0x5000
                        // and comes back as 0x50 = 80.
                        connections.Add(new LocalIPConnection
                        {
                            LocalAddress = new IPPort(new IPAddress(row.LocalAddr), ToPort(row.LocalPort)),
                            OuterAddress = new IPPort(new IPAddress(row.RemoteAddr), ToPort(row.RemotePort)),
                            ProcessId = (int)row.OwningPid
                        });
                    }
                    return connections;
                }
                finally
                {
                    // The buffer is freed on every path, including the retry through continue,
                    // before the next allocation.
                    Marshal.FreeHGlobal(table);
                }
            }
        }

        /// <summary>
        /// The table holds ports in network byte order in the low two bytes.
        /// </summary>
        private static int ToPort(uint port) => (int)(((port & 0xFF) << 8) | ((port >> 8) & 0xFF));
    }
}
