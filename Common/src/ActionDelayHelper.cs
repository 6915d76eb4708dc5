using System;
using System.Threading.Tasks;

namespace Common
{
    public static class ActionDelayHelper
    {
        /// <summary>
        /// Waits delayMs, then runs the action only if the condition still holds at that time (e.g.
        /// the mouse has not come back). Awaited on the UI thread, both run on it.
        /// </summary>
        public static async Task ExecuteWithDelayAsync(Action action, Func<bool> condition, int delayMs)
        {
            await Task.Delay(delayMs);
            if (condition == null || condition())
                action();
        }
    }
}
