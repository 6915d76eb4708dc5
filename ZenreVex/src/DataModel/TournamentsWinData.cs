/*
 * Keeps running totals of a player's tournament results, serialized with protobuf-net: money won,
 * money paid in, bounties, hand and tournament counts, and a normalized return sum. Each finished
 * tournament adds its prize divided by its buy-in to ReturnedBuyinsCount, so ROI compares buy-ins
 * returned with buy-ins paid, whatever the stakes. Totals grow through OnFinishedTournament or
 * Add(summary, ...), with AddBounty and OnDidRebuy adding to them. RollbackTournament subtracts a
 * result, and Add(data) merges two sets of totals.
 */
namespace ZenreVex.DataModel
{
    using System;

    using ZenreVex.Common;
    using ZenreVex.Poker;

    using ProtoBuf;

    /// <summary>
    /// The ProtoMember tag numbers identify fields in stored data, so changing a number breaks
    /// reading data already saved.
    /// </summary>
    [ProtoContract]
    public class TournamentsWinData
    {
        [ProtoMember(1)]
        public double Prizes { get; private set; }

        [ProtoMember(2)]
        public double Bounties { get; set; }

        [ProtoMember(3)]
        public double BuyIns { get; private set; }

        [ProtoMember(4)]
        public int CompletedTournamentsCount { get; private set; }

        [ProtoMember(5)]
        public int HandsCount { get; set; }

        [ProtoMember(7)]
        public int BuyinsCount { get; private set; }

        [ProtoMember(8)]
        public double ReturnedBuyinsCount { get; private set; }

        /// <summary>
        /// Example: two 10-unit buy-ins returning 30 and 0 give (3 - 2) / 2 = 0.5. With no buy-ins
        /// this is 0 / 0, which is NaN.
        /// </summary>
        public double Roi => (this.ReturnedBuyinsCount - this.BuyinsCount) / this.BuyinsCount;

        /// <summary>
        /// Read from global configuration on each call and not serialized, so it follows the
        /// current main currency.
        /// </summary>
        public Currencies Currency => Config.ConfigCurrencies.I.MainCurrency;

        public double RoiInPercents
        {
            get
            {
                // Turns the NaN from zero buy-ins into 0%.
                if (!double.IsNaN(this.Roi))
                {
                    return this.Roi * 100;
                }

                return 0;
            }
        }

        public double NetWon => this.Prizes - this.BuyIns;

        public void OnFinishedTournament(double prize, double buyIn)
        {
            // A zero buy-in adds no money and no return, but the counts below still rise, so it
            // counts as a buy-in that returned nothing.
            if (buyIn > 0)
            {
                this.Prizes += prize;
                this.BuyIns += buyIn;
                this.ReturnedBuyinsCount += prize / buyIn;
            }

            this.CompletedTournamentsCount++;
            this.BuyinsCount++;
        }

        /// <summary>
        /// Reverses one result. The buyInSum passed should be the value used when the result was
        /// added, so the prize / buyInSum term cancels exactly.
        /// </summary>
        public void RollbackTournament(double prize, double buyInSum, double bounties)
        {
            if (buyInSum > 0)
            {
                this.Prizes -= prize;
                this.BuyIns -= buyInSum;
                this.ReturnedBuyinsCount -= prize / buyInSum;
                this.Bounties -= bounties;
            }

            this.CompletedTournamentsCount = this.CompletedTournamentsCount - 1;
            this.BuyinsCount = this.BuyinsCount - 1;
        }

        public void AddBounty(double bounty, double buyIn)
        {
            if (buyIn > 0)
            {
                this.Prizes += bounty;
                // Bounties count toward prizes and return as well as toward the separate Bounties
                // total.
                this.ReturnedBuyinsCount += bounty / buyIn;
                this.Bounties += bounty;
            }
        }

        public void OnDidRebuy(double rebuyAmount, int rebuysCount)
        {
            if (rebuysCount > 0)
            {
                if (rebuyAmount > 0)
                {
                    this.BuyIns += rebuyAmount;
                    // Rebuys add to the buy-in count but not to the return sum, so each rebuy
                    // lowers the ROI.
                    this.BuyinsCount += rebuysCount;
                }
            }
        }

        public void Add(TournamentsWinData data)
        {
            this.Prizes += data.Prizes;
            this.BuyIns += data.BuyIns;
            this.ReturnedBuyinsCount += data.ReturnedBuyinsCount;
            this.Bounties += data.Bounties;
            this.CompletedTournamentsCount += data.CompletedTournamentsCount;
            this.BuyinsCount += data.BuyinsCount;
            this.HandsCount += data.HandsCount;
        }

        public TournamentsWinData Add(PlayerTournamentSummary summary, TournamentInfo tournamentInfo, Currencies currency)
        {
            if (summary == null)
            {
                throw new ArgumentNullException("summary");
            }

            if (tournamentInfo == null)
            {
                throw new ArgumentNullException("tournamentInfo");
            }

            float prize = summary.Prize.ConvertCurrencies(tournamentInfo.Currency, currency);
            float bounties = summary.Bounties.ConvertCurrencies(tournamentInfo.Currency, currency);
            // A null investment becomes 0, which skips the money totals but still counts the
            // tournament.
            double invested = summary.TotalMoneyInvested(tournamentInfo) ?? 0.0;
            double buyIn = invested.ConvertCurrencies(tournamentInfo.Currency, currency);
            if (buyIn > 0.0)
            {
                this.Prizes += prize;
                this.BuyIns += buyIn;
                this.ReturnedBuyinsCount += prize / buyIn;
                this.Bounties += bounties;
            }

            this.CompletedTournamentsCount++;
            this.BuyinsCount++;
            this.HandsCount += summary.HandsCount;
            // Returns this instance so calls can be chained or used in aggregation.
            return this;
        }

        public TournamentsWinData Clone()
        {
            // Object initializers can set the private setters because they run inside this class.
            return new TournamentsWinData
            {
                Prizes = this.Prizes,
                Bounties = this.Bounties,
                BuyIns = this.BuyIns,
                CompletedTournamentsCount = this.CompletedTournamentsCount,
                HandsCount = this.HandsCount,
                BuyinsCount = this.BuyinsCount,
                ReturnedBuyinsCount = this.ReturnedBuyinsCount
            };
        }
    }
}
