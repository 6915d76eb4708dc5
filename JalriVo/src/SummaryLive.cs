using System.Collections.Generic;
using System.Linq;

namespace JalriVo
{
    /// <summary>
    /// The end of a live hand: one entry per seat that won a pot, got a bet back or showed cards.
    /// </summary>
    public class SummaryLive : ILiveAction
    {
        public List<SummaryPlayerInfoLive> SummaryPlayerInfos = new List<SummaryPlayerInfoLive>();

        /// <summary>
        /// All pots won (no rake).
        /// </summary>
        public double FinalPot => SummaryPlayerInfos.Sum(x => x.PotWon ?? 0);

        public SummaryPlayerInfoLive FindPlayerInfo(int seatNmb)
        {
            return SummaryPlayerInfos.FirstOrDefault(x => x.SeatNmb == seatNmb);
        }

        /// <summary>
        /// Pots won by one seat add up.
        /// </summary>
        public void AddPotWon(int seatNmb, double amount)
        {
            var info = GetOrAddPlayerInfo(seatNmb);
            info.PotWon = (info.PotWon ?? 0) + amount;
        }

        public void AddPocketCards(int seatNmb, string pocketCards)
        {
            GetOrAddPlayerInfo(seatNmb).ShownCards = pocketCards;
        }

        private SummaryPlayerInfoLive GetOrAddPlayerInfo(int seatNmb)
        {
            var info = FindPlayerInfo(seatNmb);

            if (info == null)
            {
                info = new SummaryPlayerInfoLive { SeatNmb = seatNmb };
                SummaryPlayerInfos.Add(info);
            }

            return info;
        }

        public ILiveAction Clone()
        {
            return new SummaryLive
            {
                SummaryPlayerInfos = SummaryPlayerInfos.Select(x => x.Clone()).ToList()
            };
        }

        public override string ToString()
        {
            return $"Pot {FinalPot}: {string.Join("; ", SummaryPlayerInfos)}";
        }
    }
}
