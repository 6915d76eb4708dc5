using System;
using System.Threading;

namespace Common
{
    /// <summary>Logs each garbage collection of generation 2 (full collection).</summary>
    public class GCLogger
    {
        public void OnFullCollection(int gen2Count, long totalMemoryBytes)
        {
            Logger.Main.LogMessage("Full GC #" + gen2Count + ", managed memory " + totalMemoryBytes / (1024 * 1024) + " MB");
        }
    }

    /// <summary>
    /// Polls GC.CollectionCount(2) every intervalMs milliseconds and tells the logger about each
    /// new full collection. Dispose stops it.
    /// </summary>
    public class GCNotifier : IDisposable
    {
        private readonly GCLogger logger;
        private readonly Timer timer;
        private int lastCount;

        public GCNotifier(GCLogger logger, int intervalMs)
        {
            this.logger = logger;
            lastCount = GC.CollectionCount(2);
            timer = new Timer(_ => Check(), null, intervalMs, intervalMs);
        }

        private void Check()
        {
            int count = GC.CollectionCount(2);
            if (count == lastCount)
                return;
            lastCount = count;
            logger.OnFullCollection(count, GC.GetTotalMemory(false));
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
