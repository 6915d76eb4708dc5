using System;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// The 2.0 hand value flags, one bit each in this order (no first-commit file fixes the values). TwoPairOrTrips
    /// is split by FilterConverter into TwoPair, Trips and Set; the other names carry over by name.
    /// </summary>
    [Flags]
    public enum HandValues
    {
        NoMadeHand = 1 << 0,
        PocketLowPair = 1 << 1,
        LowPair = 1 << 2,
        PocketMiddlePair = 1 << 3,
        MiddlePair = 1 << 4,
        TopPairWeakKicker = 1 << 5,
        TopPairGoodKicker = 1 << 6,
        TopPairTopKicker = 1 << 7,
        OverPair = 1 << 8,
        TwoPairOrTrips = 1 << 9,
        Straight = 1 << 10,
        Flush = 1 << 11,
        FullHouse = 1 << 12,
        Quads = 1 << 13,
        StraightFlush = 1 << 14,
        Gutshot = 1 << 15,
        OpenEndedStraightDraw = 1 << 16,
        FlushDraw = 1 << 17
    }
}
