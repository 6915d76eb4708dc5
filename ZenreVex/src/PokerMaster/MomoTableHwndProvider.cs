/*
 * For processes whose name contains "ldbox", returns the first window found through the process's
 * threads whose title starts with "sub". If none matches, it throws where the Memu provider
 * returns zero.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;

namespace ZenreVex.PokerMaster
{
    public class MomoTableHwndProvider : TableHwndProvider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool CanProvide(int processId)
        {
            return Process.GetProcessById(processId).ProcessName.ToLower().Contains("ldbox");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override nint LoadItem(int processId)
        {
            var windowsIds = new WindowByProcessHelper().GetWindowsFromProcessThreads(processId);
            foreach (var windowsId in windowsIds)
            {
                if (!WinApiHelper.GetWindowTitle(windowsId).StartsWith("sub"))
                    continue;

                return windowsId;
            }

            // Thrown also when the process's threads own no windows at all.
            throw new InvalidOperationException(string.Format("Window for processId = {0} not found.", processId));
        }
    }
}
