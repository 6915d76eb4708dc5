using System;

namespace ZenreVex.Model
{
    /// <summary>
    /// River texture (BoardToMaskConverter.GetRiverMask): pairing pattern, overcard, the river
    /// card's rank, the ranks of the highest and second distinct card (72 = seven or lower), flush
    /// and straight cards. FilterConverter's Broadway_X / Low_X names are the river card's rank
    /// bits (Low_Smaller_T: below eight).
    /// </summary>
    [Flags]
    public enum RiverBoard : long
    {
        xxyyz = 1L << 0,
        xxxyz = 1L << 1,
        xxxyy = 1L << 2,
        xxxxy = 1L << 3,
        RiverIsOvercard = 1L << 4,
        RiverCardA = 1L << 5,
        RiverCardK = 1L << 6,
        RiverCardQ = 1L << 7,
        RiverCardJ = 1L << 8,
        RiverCardT = 1L << 9,
        RiverCard9 = 1L << 10,
        RiverCard8 = 1L << 11,
        RiverCard72 = 1L << 12,
        HighCardA = 1L << 13,
        HighCardK = 1L << 14,
        HighCardQ = 1L << 15,
        HighCardJ = 1L << 16,
        HighCardT = 1L << 17,
        HighCard9 = 1L << 18,
        HighCard8 = 1L << 19,
        HighCard72 = 1L << 20,
        SecondCardK = 1L << 21,
        SecondCardQ = 1L << 22,
        SecondCardJ = 1L << 23,
        SecondCardT = 1L << 24,
        SecondCard9 = 1L << 25,
        SecondCard8 = 1L << 26,
        SecondCard72 = 1L << 27,
        FiveFlushCardOnBoard = 1L << 28,
        FourFlushCardsOnBoard = 1L << 29,
        ThirdCardToFlush = 1L << 30,
        StraightOnBoard = 1L << 31,
        FourCardInRowWith1Gap = 1L << 32,
        FourCardsInARow = 1L << 33,

        Broadway_A = RiverCardA,
        Broadway_K = RiverCardK,
        Broadway_Q = RiverCardQ,
        Broadway_J = RiverCardJ,
        Low_T = RiverCardT,
        Low_9 = RiverCard9,
        Low_8 = RiverCard8,
        Low_Smaller_T = RiverCard72,
    }
}
