using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The sessions of the selected players within a date range, loaded on demand.
    /// </summary>
    public interface ISessionsViewModel
    {
        /// <summary>The sessions match Psd and ReportDateRange.</summary>
        bool IsLoaded { get; set; }

        /// <summary>
        /// Rebuilds the sessions from Psd and ReportDateRange. Calling it again while a load runs
        /// makes the older result get dropped.
        /// </summary>
        Task Load();
    }

    /// <summary>
    /// Splits the hands in the date range into sessions off the UI thread; a newer load or
    /// Dispose cancels the one running.
    /// </summary>
    public abstract class SessionsViewModelBase : ObservableObject, ISessionsViewModel, IDisposable
    {
        private CancellationTokenSource loading;
        private List<PlayerSession> sessions = new List<PlayerSession>();

        public PlayerStatisticsData Psd { get; set; }

        public IPlayersProvider Players { get; set; }

        public ReportDateRange ReportDateRange { get; set; }

        public bool IsLoaded { get; set; }

        public List<PlayerSession> Sessions
        {
            get => sessions;
            // The totals are computed from Sessions, so they are reported as changed along with
            // it.
            private set
            {
                sessions = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(TotalNetWon));
                RaisePropertyChanged(nameof(TotalHandsCount));
            }
        }

        public int TotalHandsCount => Sessions.Sum(x => x.HandsCount);

        public virtual double TotalNetWon => Sessions.Sum(x => x.NetWon);

        public async Task Load()
        {
            // The running load is not stopped; its result is only discarded once it finishes.
            loading?.Cancel();
            // The local copy lets the check after the await look at this load's own source, not
            // one a newer Load has since put in the field.
            var cancellation = loading = new CancellationTokenSource();
            // Psd and the range are read here, on the calling thread, so the build uses the values
            // as they were when Load was called.
            var psd = Psd;
            var range = SessionsHelper.GetCurrentDateRange(ReportDateRange);
            var built = await Task.Run(() => Build(psd, range));
            // A load superseded by a newer one, or by Dispose, leaves Sessions and IsLoaded
            // untouched.
            if (cancellation.IsCancellationRequested)
                return;
            Sessions = built;
            IsLoaded = true;
        }

        private List<PlayerSession> Build(PlayerStatisticsData psd, DateRange range)
        {
            // With no statistics there are no sessions; the empty list is still assigned and
            // counts as loaded.
            if (psd == null)
                return new List<PlayerSession>();
            List<ReportHandData> hands;
            // The hands are filtered and copied while psd is locked, so sessions are built from a
            // snapshot. Both ends of the range are inclusive.
            lock (psd)
                hands = GetHands(psd).Where(x => x.Date >= range.StartDate && x.Date <= range.EndDate).ToList();
            var result = SessionsHelper.GetSessions(hands);
            // This runs on the worker thread, before Sessions is assigned.
            OnSessionsBuilt(psd, result);
            return result;
        }

        protected abstract IEnumerable<ReportHandData> GetHands(PlayerStatisticsData psd);

        protected virtual void OnSessionsBuilt(PlayerStatisticsData psd, List<PlayerSession> result)
        {
        }

        public void Dispose()
        {
            loading?.Cancel();
        }
    }

    public class CashSessionsViewModel : SessionsViewModelBase
    {
        protected override IEnumerable<ReportHandData> GetHands(PlayerStatisticsData psd) => psd.CashDatas;
    }

    /// <summary>
    /// Tournament sessions; each one's result is that of the tournaments whose first hand falls in it
    /// (prize and bounties less the buy-ins; unknown buy-ins count as 0).
    /// </summary>
    public class TournamentSessionsViewModel : SessionsViewModelBase
    {
        /// <summary>
        /// Here the total is the sum of tournament results, not the net won of the hands.
        /// </summary>
        public override double TotalNetWon => Sessions.Sum(x => x.TournamentsNetWon);

        protected override IEnumerable<ReportHandData> GetHands(PlayerStatisticsData psd) => psd.TourneysDatas;

        protected override void OnSessionsBuilt(PlayerStatisticsData psd, List<PlayerSession> result)
        {
            var repository = Workflow.Get<TournamentInfoRepository>();
            var counted = new HashSet<long>();
            // Ids already counted are skipped, so each tournament adds to exactly one session: the
            // last one in the list that holds any of its hands.
            foreach (var session in result.AsEnumerable().Reverse())
            {
                foreach (var id in session.Hands.Select(x => x.TournamentId).Distinct().Where(counted.Add))
                {
                    var summary = psd.TournamentSummaries.GetSummary(id);
                    // A tournament without a summary adds nothing.
                    if (summary == null)
                        continue;
                    var info = repository?.Get(id);
                    // Example: prize 50 plus bounties 10, less 22 invested, adds 38. With no info,
                    // or no invested amount, nothing is deducted.
                    session.TournamentsNetWon += summary.Prize + summary.Bounties - (info == null ? 0 : summary.TotalMoneyInvested(info) ?? 0);
                }
            }
        }
    }
}
