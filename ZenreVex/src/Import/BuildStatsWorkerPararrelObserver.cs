/*
 * Tracks the progress of one build-stats worker run for a controller. It counts handled hands and
 * hands with errors, keeps working, stopping and saving-players flags, and passes start,
 * preview-stop, stop and completion notices on to Controller with itself as the argument. Each
 * players-cache save is timed on SavingPlayersClock, from the preview callback to the saved
 * callback. Controller and SavingPlayersClock must be set before those callbacks run, because they
 * are dereferenced without null checks.
 */
namespace ZenreVex.Import
{
	public class BuildStatsWorkerPararrelObserver : IBuildStatsWorkerObserver
	{
        public BuildStatsWorkerObserversController Controller { get; set; }

        public int HandsProcessedCount;
        public bool IsWorking;
        public bool IsStopping;
        public bool IsSavingPlayers;
        public int ErrorsCount;

        public System.Diagnostics.Stopwatch SavingPlayersClock;

        public void OnItemHandled(ZenreVex.ParseAndProcess.Hand item)
        {
            // Runs once per hand, possibly from several tasks at once, so the increment
            // is atomic.
            System.Threading.Interlocked.Increment(ref HandsProcessedCount);
        }

        /// <summary>
        /// Sets only the working flag; the controller is told later, in OnStarted.
        /// </summary>
        public void OnPreviewStarted()
        {
            IsWorking = true;
        }

        public void OnStarted()
        {
            Controller.OnBswStarted(this);
        }

        public void OnPreviewStopped()
        {
            IsStopping = true;
            Controller.OnBswPreviewStop(this);
        }

        /// <summary>
        /// Both flags are cleared before the controller is called, so the controller already sees
        /// this observer as idle.
        /// </summary>
        public void OnStopped() 
        {
            IsStopping = false;
            IsWorking = false;

            Controller.OnBswStopped(this);
        }

        public void OnCompleted()
        {
            IsStopping = false;
            IsWorking = false;

            Controller.OnBswCompleted(this);
        }

        public void OnPreviewSavePlayersCache()
        {
            IsSavingPlayers = true;
            // Restart zeroes the clock, so each save is timed on its own rather than added to
            // earlier saves.
            SavingPlayersClock.Restart();
        }

        public void OnPlayersCacheSaved()
        {
            IsSavingPlayers = false;

            SavingPlayersClock.Stop();

            global::Common.Logger.Main.WatchDouble("SavinglayersCacheParallelTime", SavingPlayersClock.Elapsed.TotalSeconds);
        }

        /// <summary>
        /// Hand errors can also come from several tasks at once, so this counter is incremented
        /// atomically too.
        /// </summary>
        public void OnErrorInHand(ZenreVex.ParseAndProcess.Hand hand)
        {
            System.Threading.Interlocked.Increment(ref ErrorsCount);
        }
    }
}
