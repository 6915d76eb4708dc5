using System;

namespace ZenreVex.Poker
{
    /// <summary>
    /// One bit per seat; a lower value acts later, the blinds lie below BTN.
    /// </summary>
    [Flags]
    public enum Positions
    {
        None = 0,
        BB = 1,
        SB = 2,
        BTN = 4,
        CO = 8,
        MP2 = 16,
        MP1 = 32,
        MP = 64,
        UTG2 = 128,
        UTG1 = 256,
        UTG = 512,
        Straddle = 1024,
        /// <summary>Position not determined yet; outside the seat bits.</summary>
        UndefinedPos = 2048
    }
}
