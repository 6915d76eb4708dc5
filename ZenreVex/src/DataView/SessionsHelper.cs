using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Splitting a player's hands into sessions by their dates.
    /// </summary>
    public static class SessionsHelper
    {
        /// <summary>
        /// A longer gap between two consecutive hands ends one session and starts the next.
        /// </summary>
        public static readonly TimeSpan MaxInactiveIntervalInSession = TimeSpan.FromMinutes(30);

        /// <summary>
        /// The hands in date order, cut into sessions wherever two consecutive hands lie more than
        /// MaxInactiveIntervalInSession apart; the latest session comes first.
        /// </summary>
        public static List<PlayerSession> GetSessions(IEnumerable<ReportHandData> hands)
        {
            var sessions = new List<PlayerSession>();
            PlayerSession current = null;
            foreach (var hand in hands.OrderBy(x => x.Date))
            {
                if (current == null || hand.Date - current.DateEnd > MaxInactiveIntervalInSession)
                    sessions.Add(current = new PlayerSession { DateStart = hand.Date });
                current.DateEnd = hand.Date;
                current.Hands.Add(hand);
            }

            sessions.Reverse();
            return sessions;
        }

        /// <summary>
        /// The span of the range as of now (a relative choice such as Today counts back from now).
        /// </summary>
        public static DateRange GetCurrentDateRange(ReportDateRange range)
        {
            if (range == null)
                return new DateRange(DateTime.MinValue, DateTime.MaxValue);
            if (range.IsSpecificDatesSelected)
                return range.GetDateRange();
            var now = range.CloneByProto();
            now.DateEnds = DateTime.Now;
            return now.GetDateRange() ?? new DateRange(DateTime.MinValue, DateTime.MaxValue);
        }
    }

    /// <summary>
    /// Hands played without a long break: dates, count and result.
    /// </summary>
    public class PlayerSession
    {
        public DateTime DateStart { get; set; }

        public DateTime DateEnd { get; set; }

        public List<ReportHandData> Hands { get; } = new List<ReportHandData>();

        public TimeSpan Length => DateEnd - DateStart;

        public int HandsCount => Hands.Count;

        /// <summary>In the main currency (chips in tournaments).</summary>
        public double NetWon => Hands.Sum(x => x.AmountWon);

        public double NetWonInBB => Hands.Sum(x => x.AmountWonInBB);

        public double BbPer100 => HandsCount == 0 ? 0 : NetWonInBB * 100 / HandsCount;

        /// <summary>Set by the tournament sessions: prizes and bounties less buy-ins of the tournaments started in the session.</summary>
        public double TournamentsNetWon { get; set; }

        public int TournamentsCount => Hands.Where(x => x.IsTourney).Select(x => x.TournamentId).Distinct().Count();
    }
}
