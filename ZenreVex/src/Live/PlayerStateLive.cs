using System;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    /// <summary>
    /// The live state of one seated player: chips behind and in front, last actions and the
    /// results once known.
    /// </summary>
    public class PlayerStateLive : IEquatable<PlayerStateLive>
    {
        public PlayerInfo PlayerInfo;
        public double Stacksize;
        /// <summary>
        /// Chips in front of the player on the current street.
        /// </summary>
        public double BetAmount;
        public ActionTypes? LastAction;
        public ActionTypes? LastActionOnStreet;
        public IPocketCards PocketCards;
        public double? PotWon;
        public double? ReturnedBet;
        public double AmountWon;

        public int SeatNmb => PlayerInfo.SeatNmb;

        public Positions Position
        {
            get => PlayerInfo.Position;
            set => PlayerInfo.Position = value;
        }

        public bool IsFolded => LastAction == ActionTypes.Fold;

        /// <summary>
        /// Can still act: not folded and not all-in.
        /// </summary>
        public bool IsActive => IsFolded == false && Stacksize > 0.001;

        /// <summary>
        /// The state right after the forced bets, as PlayerFramesSet.FromHand builds it: the
        /// ante leaves the stack, a blind or straddle moves in front, and a small blind posted
        /// out of queue is dead money that leaves the stack only.
        /// </summary>
        public static PlayerStateLive FromInitialPlayerFrame(PlayerFrame playerFrame, HandInfo handInfo)
        {
            var player = playerFrame.Player.Clone();
            var blind = player.BlindAmount(handInfo);
            var isDeadBlind = player.PostedSmallBlindOutOfQueue && player.PostedSmallBlind == false &&
                              player.PostedBigBlind == false && player.PostedBigBlindOutOfQueue == false;

            return new PlayerStateLive
            {
                PlayerInfo = player,
                Stacksize = Math.Max(0, player.InitialStacksize - handInfo.Ante) - blind,
                BetAmount = isDeadBlind ? 0 : blind,
                PocketCards = playerFrame.PocketCards
            };
        }

        public static PlayerStateLive FromPlayerFrame(PlayerFrame playerFrame) => new PlayerStateLive
        {
            PlayerInfo = playerFrame.Player,
            Stacksize = playerFrame.Stacksize,
            BetAmount = playerFrame.BetAmount,
            LastAction = playerFrame.LastAction.ActionType,
            LastActionOnStreet = playerFrame.LastActionOnStreet.ActionType,
            PocketCards = playerFrame.PocketCards,
            PotWon = playerFrame.PotWon,
            ReturnedBet = playerFrame.ReturnedBet
        };

        public PlayerInHand ToPlayerInHand()
        {
            var player = PlayerInfo.ToPlayerInHand();
            player.PocketCards = PocketCards;
            player.PotWonAtSd = PotWon ?? 0;
            player.ReturnedBet = ReturnedBet ?? 0;
            return player;
        }

        /// <summary>
        /// Compares the betting state only (player, chips to the cent, last actions); cards and
        /// results are left out, since a live state learns them later than a finished hand.
        /// </summary>
        public bool Equals(PlayerStateLive other)
        {
            if (ReferenceEquals(null, other))
                return false;

            return Equals(PlayerInfo, other.PlayerInfo) && Stacksize.Rounded(2).Equals(other.Stacksize.Rounded(2)) &&
                   BetAmount.Rounded(2).Equals(other.BetAmount.Rounded(2)) && LastAction == other.LastAction &&
                   LastActionOnStreet == other.LastActionOnStreet;
        }

        public override bool Equals(object obj) => Equals(obj as PlayerStateLive);

        public override int GetHashCode() => PlayerInfo?.GetHashCode() ?? 0;

        public override string ToString() =>
            $"{PlayerInfo} Stack:{Stacksize} Bet:{BetAmount} LastAction:{LastAction} on Street:{LastActionOnStreet}";
    }
}
