/*
 * Orders player tournament summaries and keeps per-hero counts of cases and opportunities for a
 * statistic. The comparer sorts by start date, then by tournament id. The data class stores its
 * three values as protobuf members 1 to 3 and turns its two counters into a StatValue through
 * StatValueHelper.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using CalsaLia;
using ZenreVex.DataView;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    public class PlayerTournamentSummaryComparer : IComparer<PlayerTournamentSummary>
    {
        /// <summary>
        /// Null arguments throw instead of being placed in the order; equal start dates fall back
        /// to TournamentId.
        /// </summary>
        public int Compare(PlayerTournamentSummary x, PlayerTournamentSummary y)
        {
            if (x == null)
            {
                throw new ArgumentNullException("x");
            }
            if (y == null)
            {
                throw new ArgumentNullException("y");
            }
            if (x.DateStart != y.DateStart)
            {
                return x.DateStart.CompareTo(y.DateStart);
            }
            return x.TournamentId.CompareTo(y.TournamentId);
        }
    }

    [ProtoContract]
    public class StatVsHeroData
    {
        [ProtoMember(1)]
        public byte HeroId;

        public StatValue StatValue
        {
            get { return StatValueHelper.GetStatValue(Cases, Opps); }
        }

        public void Increment(StatVsHeroData other)
        {
            Cases += other.Cases;
            Opps += other.Opps;
            // Both counters are added before the check, so when it throws they already hold the
            // new totals: 3/5 plus 4/1 becomes 7/6, then throws.
            if (Cases > Opps)
            {
                throw new InvalidOperationException(string.Format("Cases = {0} can't be greater than Opps = {1}", Cases, Opps));
            }
        }

        /// <summary>
        /// Negative arguments are accepted as long as Cases stays at or below Opps afterwards.
        /// </summary>
        public void Increment(int cases, int opps)
        {
            Cases += cases;
            Opps += opps;
            if (Cases > Opps)
            {
                throw new InvalidOperationException(string.Format("Cases = {0} can't be greater than Opps = {1}", Cases, Opps));
            }
        }

        [ProtoMember(2)]
        public int Cases;

        [ProtoMember(3)]
        public int Opps;

        /// <summary>
        /// Copies all three serialized fields into a new instance, so the copy can be incremented
        /// without changing this one.
        /// </summary>
        public StatVsHeroData Clone()
        {
            return new StatVsHeroData
            {
                HeroId = HeroId,
                Cases = Cases,
                Opps = Opps,
            };
        }
    }
}
