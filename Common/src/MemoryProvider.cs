using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Gurock.SmartInspect;

namespace Common
{
    /// <summary>Reads the machine's available physical memory and this process's memory, in MB.</summary>
    public class MemoryProvider
    {
        /// <summary>
        /// Results are truncated to whole MB, so 1.9 MB reads as 1.
        /// </summary>
        private const long Mb = 1024 * 1024;
        private readonly Session session;

        public MemoryProvider(Session session)
        {
            this.session = session;
        }

        /// <summary>Available physical memory in MB; -1 when it cannot be read (logged).</summary>
        public long GetAvailableMemoryMb()
        {
            try
            {
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    // The API requires Length to be set to the structure size before the call.
                    MemoryStatusEx status = new MemoryStatusEx { Length = (uint)Marshal.SizeOf(typeof(MemoryStatusEx)) };
                    if (!GlobalMemoryStatusEx(ref status))
                        throw new InvalidOperationException("GlobalMemoryStatusEx failed: " + Marshal.GetLastWin32Error());
                    // AvailPhys is in bytes.
                    return (long)(status.AvailPhys / Mb);
                }
                // /proc/meminfo: "MemAvailable:   123456 kB"
                string line = File.ReadLines("/proc/meminfo").First(l => l.StartsWith("MemAvailable:"));
                // First throws when there is no MemAvailable line, which ends in the catch. The
                // value is in kB, so 123456 kB gives 120 MB.
                return long.Parse(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]) / 1024;
            }
            catch (Exception ex)
            {
                session?.LogException("Cannot read available memory", ex);
                return -1;
            }
        }

        /// <summary>Private memory of this process in MB.</summary>
        public long GetUsedMemoryMb()
        {
            // PrivateMemorySize64 is in bytes. Disposing releases only the Process object, not the
            // process itself.
            using (Process process = Process.GetCurrentProcess())
                return process.PrivateMemorySize64 / Mb;
        }

        /// <summary>
        /// Field order and sizes must match the native MEMORYSTATUSEX layout, so keep them in this
        /// order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct MemoryStatusEx
        {
            public uint Length;
            public uint MemoryLoad;
            public ulong TotalPhys;
            public ulong AvailPhys;
            public ulong TotalPageFile;
            public ulong AvailPageFile;
            public ulong TotalVirtual;
            public ulong AvailVirtual;
            public ulong AvailExtendedVirtual;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GlobalMemoryStatusEx(ref MemoryStatusEx buffer);
    }
}
