using System;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// The 2.0 river board flags, one bit each in this order (no first-commit file fixes the values).
    /// A, KJ and TLower are the rank of the river card, which FilterConverter expands; the other names carry over by name.
    /// </summary>
    [Flags]
    public enum RiverBoard
    {
        A = 1 << 0,
        KJ = 1 << 1,
        TLower = 1 << 2,
        xxyyz = 1 << 3,
        xxxyz = 1 << 4,
        xxxyy = 1 << 5,
        xxxxy = 1 << 6,
        RiverIsOvercard = 1 << 7,
        FiveFlushCardOnBoard = 1 << 8,
        FourFlushCardsOnBoard = 1 << 9,
        ThirdCardToFlush = 1 << 10,
        StraightOnBoard = 1 << 11,
        FourCardInRowWith1Gap = 1 << 12,
        FourCardsInARow = 1 << 13
    }
}
