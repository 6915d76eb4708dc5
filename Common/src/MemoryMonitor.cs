using System;
using System.Threading;
using Gurock.SmartInspect;

namespace Common
{
    /// <summary>
    /// Checks the process's used memory every intervalMs milliseconds against a limit policy and calls
    /// the policy when the limit is reached.
    /// </summary>
    public class MemoryMonitor : IDisposable
    {
        private readonly IMemoryLimitPolicy policy;
        private readonly int intervalMs;
        private readonly Session session;
        private readonly MemoryProvider provider;
        private Timer timer;

        public MemoryMonitor(IMemoryLimitPolicy policy, int intervalMs, Session session)
        {
            this.policy = policy;
            this.intervalMs = intervalMs;
            this.session = session;
            provider = new MemoryProvider(session);
        }

        public MemoryMonitor Start()
        {
            // Calling Start again keeps the existing timer. The first check runs after one
            // interval, not at once.
            timer = timer ?? new Timer(_ => Check(), null, intervalMs, intervalMs);
            return this;
        }

        /// <summary>
        /// When the timer calls this, it runs on a thread-pool thread. The policy is called on
        /// every check while the limit stays reached.
        /// </summary>
        public void Check()
        {
            long used = provider.GetUsedMemoryMb();
            if (!policy.IsLimitReached(used))
                return;
            session.LogWarning("Memory limit reached: " + used + " MB used");
            policy.OnLimitReached(used);
        }

        public void Dispose()
        {
            // Disposing before Start does nothing.
            timer?.Dispose();
        }
    }
}
