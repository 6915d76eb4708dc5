using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Live
{
    /// <summary>
    /// One snapshot of a live table: hand data, the current street frame and whether the hand
    /// has ended.
    /// </summary>
    public class HandFrame
    {
        public HandInfo HandInfo;
        public StreetFrame StreetFrame;
        public bool IsCompleted;

        public List<PlayerFrame> PlayerFrames => StreetFrame.PlayerFramesSet.PlayerFrames;

        public PlayerFrame Dealer => PlayerFrames.FirstOrDefault(x => x.Player.IsDealer);

        /// <summary>
        /// Players in seat order starting with the seat after the dealer, so the dealer comes
        /// last; without a dealer, plain seat order.
        /// </summary>
        public IEnumerable<PlayerFrame> EnumeratePlayersAfterDealer
        {
            get
            {
                var dealerSeatNmb = Dealer?.Player.SeatNmb ?? 0;
                return PlayerFrames.OrderBy(x => x.Player.SeatNmb <= dealerSeatNmb).ThenBy(x => x.Player.SeatNmb);
            }
        }

        public PlayerFrame FindPlayerFrame(int seatNmb) => StreetFrame.PlayerFramesSet.FindPlayerFrame(seatNmb);

        public PlayerFrame FindPlayerFrame(string nickname) => StreetFrame.PlayerFramesSet.FindPlayerFrame(nickname);

        public PlayerFrame GetPlayerFrame(int seatNmb) =>
            FindPlayerFrame(seatNmb) ?? throw new InvalidHandLiveDataException($"Player at seat {seatNmb} not found in hand #{HandInfo?.GameNumber}");

        public PlayerFrame GetPlayerFrame(string nickname) =>
            FindPlayerFrame(nickname) ?? throw new InvalidHandLiveDataException($"Player \"{nickname}\" not found in hand #{HandInfo?.GameNumber}");

        public void RemovePlayer(PlayerInfo player) => StreetFrame.PlayerFramesSet.RemovePlayer(player);
    }
}
