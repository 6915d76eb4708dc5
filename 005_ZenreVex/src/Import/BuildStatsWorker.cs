using System;
using System.Collections.Generic;
using System.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Builds the statistics of hands on several threads (BuildStatsHelper.HandleHand). When the hands
    /// run out, or after a stop, it saves the players' statistics, the tournaments, the built-hands counter and the id
    /// of the last hand handled, then raises Completed or Stopped.
    /// </summary>
    public class BuildStatsWorker : EnumerationWorkerThreaded<Hand>
    {
        public readonly BuildStatsHelper Helper;
        private readonly ManualResetEventSlim _started = new ManualResetEventSlim();
        private int _maxHandledId;

        public BuildStatsWorker(IEnumerator<Hand> hands, BuildStatsHelper helper, int threadsCount) : base(hands, threadsCount)
        {
            Helper = helper;
        }

        /// <summary>Starts building the stored hands not built yet (IUnbuiltHandsProvider); returns the started worker.</summary>
        public static BuildStatsWorker BuildUnbuiltHands(IBuildStatsWorkerObserver observer = null, int threadsCount = 0)
        {
            var hands = Workflow.GetOrThrow<IUnbuiltHandsProvider>().GetUnbuiltHands().GetEnumerator();
            var worker = new BuildStatsWorker(hands, new BuildStatsHelper(), threadsCount > 0 ? threadsCount : Environment.ProcessorCount)
            {
                EnumerationWorkerObserver = observer
            };
            worker.Start();
            return worker;
        }

        /// <summary>A hand that fails is reported to the observer and counts as handled.</summary>
        public override void Handle(Hand hand)
        {
            try
            {
                Helper.HandleHand(hand);
            }
            catch (HandHandlingException)
            {
                (WorkerObserver as IBuildStatsWorkerObserver)?.OnErrorInHand(hand);
            }
            Interlocked.Increment(ref Helper.HandsBuiltCount);
            lock (_started)
                _maxHandledId = Math.Max(_maxHandledId, hand.IdInDatabase);
        }

        protected override void OnStarted()
        {
            base.OnStarted();
            _started.Set();
        }

        protected override void OnCompleted()
        {
            SaveResults();
            base.OnCompleted();
        }

        protected override void OnStopped()
        {
            SaveResults();
            base.OnStopped();
        }

        /// <summary>Runs after Started was raised, so that the observers see Started before the end.</summary>
        private void SaveResults()
        {
            _started.Wait();
            var observer = WorkerObserver as IBuildStatsWorkerObserver;
            try
            {
                observer?.OnPreviewSavePlayersCache();
                // The counters go right after the statistics they count, so that a failure later
                // can't make the hands count twice.
                Helper.PsdCache.SaveChanges();
                Helper.SaveProgress();
                if (_maxHandledId > 0)
                    DatabaseService.SetValue(DatabaseService.LastBuiltHandIdKey, _maxHandledId.ToString());
                Workflow.Get<TournamentInfoRepository>()?.SaveChanges();
                observer?.OnPlayersCacheSaved();
            }
            catch (Exception e)
            {
                LogSessions.Import.LogException("BuildStatsWorker: saving the statistics failed", e);
            }
        }
    }
}
