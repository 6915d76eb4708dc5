using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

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

        /// <summary>
        /// Builds the stored tournament summaries not built yet, then starts building the stored hands not built yet
        /// (IUnbuiltHandsProvider); returns the started worker.
        /// </summary>
        public static BuildStatsWorker BuildUnbuiltHands(IBuildStatsWorkerObserver observer = null, int threadsCount = 0)
        {
            var helper = new BuildStatsHelper();
            BuildUnbuiltSummaries(helper.PsdCache);
            var hands = Workflow.GetOrThrow<IUnbuiltHandsProvider>().GetUnbuiltHands().GetEnumerator();
            var worker = new BuildStatsWorker(hands, helper, threadsCount > 0 ? threadsCount : Environment.ProcessorCount)
            {
                EnumerationWorkerObserver = observer
            };
            worker.Start();
            return worker;
        }

        /// <summary>
        /// Adds each summary's prize and place to the results of the players who finished, and saves them; from then on
        /// the hands of these tournaments give no prize, place or rebuys (ProcessedSummariesProvider).
        /// </summary>
        private static void BuildUnbuiltSummaries(PsdCache psdCache)
        {
            var summaries = Workflow.Get<UnbuiltTournamentSummariesProvider>()?.GetUnbuiltSummaries();
            if (summaries == null || summaries.Count == 0)
                return;
            foreach (var summary in summaries.Select(x => x.Value))
            foreach (var player in summary.PlayersData.Where(x => x.Value.Place > 0))
            {
                var psd = psdCache.GetItem(player.Key.ToNicknameRoom(summary.Room));
                lock (psd)
                {
                    psd.WinnningsSummary.TournamentsWinData.Add(PlayerWinningsSummary.FromTournamentSummary(player.Value, summary).TournamentsWinData);
                    psd.TournamentSummaries.UpdateSummary(summary.TournamentId, player.Value.Prize, player.Value.Place, 0);
                }
            }

            psdCache.SaveChanges();
            DatabaseService.SetValue(ProcessedSummariesProvider.MaxBuiltSummaryIdKey, summaries.Last().Key.ToString());
            Workflow.Get<ProcessedSummariesProvider>()?.Reset();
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
