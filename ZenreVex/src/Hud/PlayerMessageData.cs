using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// A seat of the StartHand message.
    /// </summary>
    public class PlayerMessageData
    {
        public int SeatNmb;
        public string Nickname;
        public double InitialStacksize;
        public Positions Position;
        public bool IsSittingOut;

        /// <summary>
        /// A null interpolates as empty, so only sitting-out seats get the suffix.
        /// </summary>
        public override string ToString() => $"Seat {SeatNmb}: {Nickname} ({InitialStacksize}) {Position}{(IsSittingOut ? " sitting out" : null)}";
    }
}
