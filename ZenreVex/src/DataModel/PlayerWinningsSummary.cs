/*
 * Collects one player's cash and tournament winnings into a single protobuf-serializable object.
 * It can be built from one parsed hand or from a tournament summary. A tournament hand fills only
 * the tournament part and leaves the cash part at its default. A cash hand replaces the cash part
 * and leaves the tournament part empty.
 */
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Entities;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class PlayerWinningsSummary
    {
        [ProtoMember(1)]
        public PlayerStatisticsWinData CashWinData { get; set; } = new PlayerStatisticsWinData();
        [ProtoMember(2)]
        public TournamentsWinData TournamentsWinData { get; set; } = new TournamentsWinData();

        /// <summary>
        /// Counts hands of both kinds, so 3 cash hands and 2 tournament hands give 5.
        /// </summary>
        public int TotalHandsCount => CashWinData.HandsCount + TournamentsWinData.HandsCount;

        public static PlayerWinningsSummary FromPlayerInHand(PlayerInHand player, Hand hand)
        {
            var result = new PlayerWinningsSummary();
            if (hand.IsTourney)
            {
                // Both tournament paths write into TournamentsWinData right after construction, so
                // they depend on it already existing; the cash path replaces CashWinData instead.
                result.TournamentsWinData.HandsCount = 1;
                // A finish is recorded only once the player has left the tournament. In a
                // Points-currency tournament both the prize and the buy-in are passed as 0, so the
                // finish adds no money.
                if (player.TournamentInfo.LeftTournament)
                    result.TournamentsWinData.OnFinishedTournament(hand.TournamentInfo.Currency==Poker.Currencies.Points? 0: player.TournamentInfo.Prize,
                        hand.TournamentInfo.Currency == Poker.Currencies.Points ? 0 : hand.TournamentInfo.BuyInWithRake);
                // A rebuy is recorded only when its amount is positive.
                if (player.TournamentInfo.RebuyAmount > 0) result.TournamentsWinData.OnDidRebuy(player.TournamentInfo.RebuyAmount, player.TournamentInfo.RebuysCount);
                if (player.TournamentInfo.Bounty > 0)
                {
                    // The bounty is passed together with the buy-in including rake, the same value
                    // the finish uses.
                    result.TournamentsWinData.AddBounty(player.TournamentInfo.Bounty, hand.TournamentInfo.BuyInWithRake);
                }
            }
            else
            {
                result.CashWinData = PlayerStatisticsWinData.FromPlayerInHand(player, hand);
            }
            return result;
        }

        public PlayerWinningsSummary Clone()
        {
            // Calls Clone on each part rather than sharing the references with the new object.
            return new PlayerWinningsSummary
            {
                CashWinData = CashWinData.Clone(),
                TournamentsWinData = TournamentsWinData.Clone()
            };
        }

        public static PlayerWinningsSummary FromTournamentSummary(PlayerTournamentSummaryParseData playerSummary,
            TournamentSummaryParseData tournamentSummary)
        {
            // Only the finish is recorded from a summary. HandsCount is not set here, so it keeps
            // its default.
            var result = new PlayerWinningsSummary();

            // The prize and the buy-in are converted from the tournament's currency into the win
            // data's currency.
            result.TournamentsWinData.OnFinishedTournament(playerSummary.Prize.ConvertCurrencies(tournamentSummary.Currency, result.TournamentsWinData.Currency),
                tournamentSummary.BuyInWithRake.ConvertCurrencies(tournamentSummary.Currency, result.TournamentsWinData.Currency));

            return result;
        }
    }
}
