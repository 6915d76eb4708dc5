using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ZenreVex.PokerMaster
{
    /// <summary>
    /// Lists the top-level windows that the threads of a process own (user32, Windows only).
    /// </summary>
    public class WindowByProcessHelper
    {
        private delegate bool EnumThreadDelegate(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumThreadWindows(int dwThreadId, EnumThreadDelegate lpfn, IntPtr lParam);

        public List<nint> GetWindowsFromProcessThreads(int processId)
        {
            var windows = new List<nint>();
            // GetProcessById throws when no running process has that id.
            foreach (ProcessThread thread in Process.GetProcessById(processId).Threads)
            {
                EnumThreadWindows(thread.Id, (hwnd, _) =>
                {
                    windows.Add(hwnd);
                    // Returning true keeps the enumeration going, so every window of the thread is
                    // listed.
                    return true;
                }, IntPtr.Zero);
            }
            return windows;
        }
    }
}
