using JalriVo;

namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// One player entry of a room-state message. An entry whose user Uuid is 0 is empty.
    /// </summary>
    public class PMPlayerHandStateInfo
    {
        public UserInfo UserInfo;
        /// <summary>
        /// Starts at 1.
        /// </summary>
        public int SeatNmb;
        public bool IsDealer;
        public UserGameRoles EGameRoles;
        public UserGameStates GameState;
        public ActionType? LastAction;
        /// <summary>
        /// Chips put in on the current street.
        /// </summary>
        public double BetAmount;
        public long LRemainStacks;
        /// <summary>
        /// Plain string of two-character cards, empty when unknown.
        /// </summary>
        public string PoketCards;

        public string Nickname => UserInfo?.Nickname;

        public bool IsEmpty => UserInfo == null || UserInfo.Uuid == 0;

        public bool HasKnownCards => !string.IsNullOrWhiteSpace(PoketCards);

        public bool IsHero(long uuid)
        {
            return !IsEmpty && UserInfo.Uuid == uuid;
        }

        public override string ToString()
        {
            return $"Seat {SeatNmb}: {Nickname} ({UserInfo?.Uuid}) {EGameRoles}{(IsDealer ? " D" : null)} {GameState} {LastAction} bet {BetAmount} stack {LRemainStacks} [{PoketCards}]";
        }
    }
}
