using Common;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A player's cash-game winnings: amounts in the main currency and in big blinds.
    /// </summary>
    [ProtoContract]
    public class PlayerStatisticsWinData : ICloneable<PlayerStatisticsWinData>
    {
        [ProtoMember(1)]
        public double NetWon;
        [ProtoMember(2)]
        public double AllinEv;
        [ProtoMember(3)]
        public double NetWonInBB;
        [ProtoMember(4)]
        public double AllinEvInBB;
        [ProtoMember(5)]
        public double NetWonFromHero;
        [ProtoMember(6)]
        public int HandsCount;

        /// <summary>Big blinds won per 100 hands; 0 without hands.</summary>
        public double WinRate => HandsCount == 0 ? 0 : NetWonInBB * 100 / HandsCount;

        /// <summary>All-in EV big blinds per 100 hands; 0 without hands.</summary>
        public double EvWinRate => HandsCount == 0 ? 0 : AllinEvInBB * 100 / HandsCount;

        /// <summary>
        /// One cash hand of the player.
        /// </summary>
        public static PlayerStatisticsWinData FromPlayerInHand(PlayerInHand player, Hand hand)
        {
            return new PlayerStatisticsWinData
            {
                NetWon = player.AmountWonInHand.ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency),
                AllinEv = (player.AmountWonInHand + player.AllInEvDiff).ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency),
                NetWonInBB = player.AmountWonInHand / hand.BBAmount,
                AllinEvInBB = (player.AmountWonInHand + player.AllInEvDiff) / hand.BBAmount,
                NetWonFromHero = player.AmountWonFromHero.ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency),
                HandsCount = 1
            };
        }

        public PlayerStatisticsWinData Clone() => (PlayerStatisticsWinData)MemberwiseClone();
    }
}
