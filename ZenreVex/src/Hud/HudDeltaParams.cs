using System;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// What a HUD element's position is kept for: room, table size and seat (seat 0 is the HUD menu,
    /// or the board with IsShowdown), the stat page item (IdInPage; the menu and showdown views have
    /// none), the showdown flag and whether the HUD is the replayer's. The game type is carried along.
    /// </summary>
    public class HudDeltaParams
    {
        public Rooms Room { get; }
        public int TableSize { get; }
        public GameType GameType { get; }
        public int SeatNmb { get; }
        public Guid IdInPage { get; }
        public bool IsReplayer { get; }
        public bool IsShowdown { get; }

        public HudDeltaParams(Rooms room, int tableSize, GameType gameType, int seatNmb, Guid idInPage, bool isReplayer, bool isShowdown = false)
        {
            Room = room;
            TableSize = tableSize;
            GameType = gameType;
            SeatNmb = seatNmb;
            IdInPage = idInPage;
            IsReplayer = isReplayer;
            IsShowdown = isShowdown;
        }

        /// <summary>Same element on a table of the same room and size, whether in the replayer or not.</summary>
        public bool EqualsIgnoringIsReplayer(HudDeltaParams other) =>
            other != null && Room == other.Room && TableSize == other.TableSize && SeatNmb == other.SeatNmb
            && IdInPage == other.IdInPage && IsShowdown == other.IsShowdown;

        public override bool Equals(object obj) => obj is HudDeltaParams other && EqualsIgnoringIsReplayer(other) && IsReplayer == other.IsReplayer;

        public override int GetHashCode() => ((int)Room * 397 ^ TableSize * 31 ^ SeatNmb * 7 ^ IdInPage.GetHashCode()) + (IsShowdown ? 1 : 0);

        public override string ToString() => $"{Room} {TableSize}max seat {SeatNmb} item {IdInPage}{(IsShowdown ? " showdown" : null)}{(IsReplayer ? " replayer" : null)}";
    }
}
