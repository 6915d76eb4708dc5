using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A row of the players list: a player (or, with AliasId set, an alias summing its players)
    /// with the hands and winnings stored in player_pdi.
    /// </summary>
    public class PlayerHandsData
    {
        public NicknameRoom Player;

        public int AliasId;

        public int HandsCount;

        public PlayerWinningsSummary WinningsSummary = new PlayerWinningsSummary();

        public PlayerAliasKey PlayerAliasKey => AliasId != 0 ? new PlayerAliasKey { AliasId = AliasId } : PlayerAliasKey.FromSinglePlayer(Player);

        /// <summary>
        /// The alias name, or the nickname.
        /// </summary>
        public string PlayerTitle => AliasId != 0 ? AliasId.GetEntity<PlayerAlias>()?.Name : Player.Nickname;

        public void Add(PlayerHandsData other)
        {
            HandsCount += other.HandsCount;
            if (other.WinningsSummary == null)
                return;
            var cash = WinningsSummary.CashWinData;
            var otherCash = other.WinningsSummary.CashWinData;
            cash.NetWon += otherCash.NetWon;
            cash.AllinEv += otherCash.AllinEv;
            cash.NetWonInBB += otherCash.NetWonInBB;
            cash.AllinEvInBB += otherCash.AllinEvInBB;
            cash.NetWonFromHero += otherCash.NetWonFromHero;
            cash.HandsCount += otherCash.HandsCount;
            WinningsSummary.TournamentsWinData.Add(other.WinningsSummary.TournamentsWinData);
        }
    }
}
