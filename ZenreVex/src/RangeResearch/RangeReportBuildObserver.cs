/*
 * Tracks one report build's progress: builder threads report players and hands through the On
 * methods, and the progress view reads the totals after each Changed event. Counters are raised
 * with Interlocked, so concurrent updates are not lost. A Stopwatch times the span between
 * OnStarted and OnCompleted. Saving is flagged apart from building.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// The progress of one build, counted by the builder on its thread and read by the progress view:
    /// players checked against the report (of PlayersCount), players found, players whose statistics
    /// loaded and matched, hands processed; the saving step after the build.
    /// </summary>
    public class RangeReportBuildObserver
    {
        /// <summary>
        /// Restarted by OnStarted and stopped by OnCompleted, so ElapsedTime covers the latest
        /// build only.
        /// </summary>
        private readonly Stopwatch clock = new Stopwatch();
        /// <summary>
        /// Plain fields rather than auto-properties because Interlocked needs a ref to each.
        /// </summary>
        private int playersProcessedWhileFinding;
        private int foundPlayers;
        private int loadedPlayers;
        private int handsProcessed;

        public RangeReportBuildObserver(int playersCount)
        {
            PlayersCount = playersCount;
        }

        public event Action Changed;

        public int PlayersCount { get; }

        public int PlayersProcessedWhileFinding => playersProcessedWhileFinding;

        public int FoundPlayers => foundPlayers;

        public int LoadedPlayers => loadedPlayers;

        public int HandsProcessed => handsProcessed;

        public bool IsBuilding { get; private set; }

        public bool IsSaving { get; private set; }

        public TimeSpan ElapsedTime => clock.Elapsed;

        public void OnStarted()
        {
            IsBuilding = true;
            clock.Restart();
            OnChanged();
        }

        public void OnCompleted()
        {
            IsBuilding = false;
            clock.Stop();
            OnChanged();
        }

        /// <summary>
        /// Each call adds one to processed and, when found, one to found: calls with true, false,
        /// true give 3 processed and 2 found.
        /// </summary>
        public void OnPlayerProcessed(bool found)
        {
            Interlocked.Increment(ref playersProcessedWhileFinding);
            if (found)
                Interlocked.Increment(ref foundPlayers);
            OnChanged();
        }

        public void OnPlayerLoaded()
        {
            Interlocked.Increment(ref loadedPlayers);
            OnChanged();
        }

        public void OnHandsProcessed(int count)
        {
            Interlocked.Add(ref handsProcessed, count);
            OnChanged();
        }

        public void OnSavingStarted()
        {
            IsSaving = true;
            OnChanged();
        }

        public void OnSavingCompleted()
        {
            IsSaving = false;
            OnChanged();
        }

        /// <summary>
        /// Raised synchronously on whichever thread made the update, once per call.
        /// </summary>
        private void OnChanged()
        {
            Changed?.Invoke();
        }
    }
}
