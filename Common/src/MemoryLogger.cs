using System;
using System.Threading;

namespace Common
{
    /// <summary>Writes the process's used and the machine's available memory to the main log once a minute.</summary>
    public class MemoryLogger : IDisposable
    {
        private readonly MemoryProvider provider = new MemoryProvider(Logger.Main);
        private Timer timer;

        public MemoryLogger Start()
        {
            timer = timer ?? new Timer(_ => Log(), null, 0, 60000);
            return this;
        }

        private void Log()
        {
            Logger.Main.LogMessage("Memory: used " + provider.GetUsedMemoryMb() + " MB, available " + provider.GetAvailableMemoryMb() + " MB");
        }

        public void Dispose()
        {
            timer?.Dispose();
        }
    }
}
