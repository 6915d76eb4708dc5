namespace Common
{
    /// <summary>What MemoryMonitor does when the process uses too much memory.</summary>
    public interface IMemoryLimitPolicy
    {
        bool IsLimitReached(long usedMb);

        /// <summary>Called on each check that finds the limit reached.</summary>
        void OnLimitReached(long usedMb);
    }
}
