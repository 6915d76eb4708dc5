using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A player's result in each of his tournaments, as his hands (or the tournament summaries) tell it.
    /// </summary>
    [ProtoContract]
    public class PlayerTournamentSummaries
    {
        [ProtoMember(1)]
        public List<PlayerTournamentSummary> Summaries = new List<PlayerTournamentSummary>();

        /// <summary>
        /// Null when the tournament isn't listed.
        /// </summary>
        public PlayerTournamentSummary GetSummary(long tournamentId) => Summaries.FirstOrDefault(x => x.TournamentId == tournamentId);

        private PlayerTournamentSummary GetOrCreate(long tournamentId)
        {
            var summary = GetSummary(tournamentId);
            if (summary == null)
                Summaries.Add(summary = new PlayerTournamentSummary { TournamentId = tournamentId });
            return summary;
        }

        public IEnumerable<PlayerTournamentSummary> GetAllSummariesSorted() => Summaries.OrderBy(x => x, new PlayerTournamentSummaryComparer());

        public void IncrementRebuys(long tournamentId, int rebuysCount) => GetOrCreate(tournamentId).RebuysCount += rebuysCount;

        /// <summary>Adds the prize and the bounty; PlayerTournamentSummary keeps no place.</summary>
        public void UpdateSummary(long tournamentId, double prize, int place, double bounty)
        {
            var summary = GetOrCreate(tournamentId);
            // Stored as float, so amounts keep only about 7 significant digits.
            summary.Prize += (float)prize;
            summary.Bounties += (float)bounty;
        }

        /// <summary>Counts the hand; the tournament starts at its earliest hand.</summary>
        public void UpdateHandsCountAndDates(Hand hand)
        {
            var summary = GetOrCreate(hand.TournamentInfo.TournamentId);
            // The test sees the count before the increment: the first hand always sets the start,
            // later hands only if earlier.
            if (summary.HandsCount++ == 0 || hand.DatePlayed < summary.DateStart)
                summary.DateStart = hand.DatePlayed;
        }

        public void AddData(PlayerTournamentSummaries other)
        {
            foreach (var s in other.Summaries)
            {
                var summary = GetOrCreate(s.TournamentId);
                // A summary with 0 hands has no real start date, so the other's date is taken when
                // this one has none, or when the other has hands and started earlier.
                if (summary.HandsCount == 0 || s.HandsCount > 0 && s.DateStart < summary.DateStart)
                    summary.DateStart = s.DateStart;
                summary.Prize += s.Prize;
                summary.Bounties += s.Bounties;
                summary.RebuysCount += s.RebuysCount;
                summary.HandsCount += s.HandsCount;
            }
        }
    }
}
