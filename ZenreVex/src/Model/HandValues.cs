using System;

namespace ZenreVex.Model
{
    /// <summary>
    /// What a player's hole cards make with the board on one street (HandValueEvaluator): made
    /// hands that use the hole cards, the pair classes of PairEvaluate with the kicker, and draws
    /// (flop and turn only). NoMadeHand: the hole cards add nothing to the board.
    /// </summary>
    [Flags]
    public enum HandValues : long
    {
        NoMadeHand = 1L << 0,
        PocketLowPair = 1L << 1,
        LowPair = 1L << 2,
        PocketMiddlePair = 1L << 3,
        MiddlePair = 1L << 4,
        TopPairWeakKicker = 1L << 5,
        TopPairGoodKicker = 1L << 6,
        TopPairTopKicker = 1L << 7,
        OverPair = 1L << 8,
        TwoPair = 1L << 9,
        Trips = 1L << 10,
        Set = 1L << 11,
        Straight = 1L << 12,
        Flush = 1L << 13,
        FullHouse = 1L << 14,
        Quads = 1L << 15,
        StraightFlush = 1L << 16,
        Gutshot = 1L << 17,
        OpenEndedStraightDraw = 1L << 18,
        FlushDraw = 1L << 19,
    }
}
