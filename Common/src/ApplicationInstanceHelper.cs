using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Common
{
    public static class ApplicationInstanceHelper
    {
        /// <summary>
        /// True when another process of the same executable still runs after waiting up to timeoutMs
        /// milliseconds for it to exit (a restarting instance gets that time to end).
        /// </summary>
        public static bool IsAnotherInstanceExisted(int timeoutMs)
        {
            Process current = Process.GetCurrentProcess();
            Process[] others = Process.GetProcessesByName(current.ProcessName).Where(p => p.Id != current.Id).ToArray();
            Stopwatch clock = Stopwatch.StartNew();
            foreach (Process other in others)
            {
                int left = (int)(timeoutMs - clock.ElapsedMilliseconds);
                if (!other.WaitForExit(left > 0 ? left : 0))
                    return true;
            }
            return false;
        }
    }
}
