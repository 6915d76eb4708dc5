using JalriVo;
using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// One player entry of a room-state message. An entry whose user Uuid is 0 is empty.
    /// </summary>
    [ProtoContract]
    public class PMPlayerHandStateInfo
    {
        [ProtoMember(1)]
        public UserInfo UserInfo;
        /// <summary>
        /// Starts at 1.
        /// </summary>
        [ProtoMember(2)]
        public int SeatNmb;
        [ProtoMember(3)]
        public bool IsDealer;
        [ProtoMember(4)]
        public UserGameRoles EGameRoles;
        [ProtoMember(5)]
        public UserGameStates GameState;
        [ProtoMember(6)]
        public ActionType? LastAction;
        /// <summary>
        /// Chips put in on the current street.
        /// </summary>
        [ProtoMember(7)]
        public double BetAmount;
        [ProtoMember(8)]
        public long LRemainStacks;
        /// <summary>
        /// Plain string of two-character cards, empty when unknown.
        /// </summary>
        [ProtoMember(9)]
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
