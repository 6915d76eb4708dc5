using System.Collections.Generic;
using System.Windows;
using ZenreVex.Replayer.Chips;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Replayer look: chip denominations and heap limits, and layout values as fractions of the
    /// replayer size.
    /// </summary>
    public class ReplayerProfile
    {
        public List<ReplayerChip> Chips { get; set; } = new List<ReplayerChip>();
        public int MaxChipHeapsInPot { get; set; }
        public int MaxChipHeapsInBet { get; set; }
        public int MaxChipsInHeap { get; set; }
        public double BoardCardWidth { get; set; }
        public Point BoardTopLeftCorner { get; set; }
        public Point PotTopLeftCorner { get; set; }
        public Point PotChipsStartPoint { get; set; }
        public double ChipWidth { get; set; }
        public double ColorMarkerWidth { get; set; }
    }
}
