using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Common;
using MaterialGglDesign;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The win graph of a period's tournaments: the running net won after each tournament (prize
    /// and bounties less the buy-ins, which count only when known), the ROI summary, and the time
    /// played from the hands' sessions.
    /// </summary>
    public class TournamentsWinGraphViewModel : ObservableObject, IRequireLoad
    {
        private readonly List<PlayerTournamentSummary> tourneys;
        private readonly List<ReportHandData> hands;

        public TournamentsWinGraphViewModel(List<PlayerTournamentSummary> tourneys, List<ReportHandData> hands, Currencies currency)
        {
            this.tourneys = tourneys;
            this.hands = hands;
            Summary = new TournamentWinGraphSummary { Currency = currency };
        }

        public TournamentWinGraphSummary Summary { get; }

        public WinGraphSummary TimeSummary { get; } = new WinGraphSummary();

        /// <summary>X: the tournament's number in date order, from 1; Y: the net won so far.</summary>
        public List<Point> Points { get; } = new List<Point>();

        public Task Load()
        {
            var repository = Workflow.Get<TournamentInfoRepository>();
            return Task.Run(() =>
            {
                foreach (var tourney in tourneys.OrderBy(x => x.DateStart))
                {
                    var info = repository?.Get(tourney.TournamentId);
                    Summary.IncrementWinnings(tourney.Prize + tourney.Bounties, info == null ? 0 : tourney.TotalMoneyInvested(info) ?? 0);
                    Points.Add(new Point(Summary.TournamentsCount, Summary.NetWon));
                }

                if (tourneys.Count > 0)
                {
                    Summary.DateStarts = tourneys.Min(x => x.DateStart);
                    Summary.DateEnds = tourneys.Max(x => x.DateStart);
                }

                TimeSummary.TimePlayed = SessionsHelper.GetSessions(hands).Aggregate(System.TimeSpan.Zero, (sum, x) => sum + x.Length);
                RaisePropertyChanged(string.Empty);
            });
        }
    }
}
