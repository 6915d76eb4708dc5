using System;

namespace ZenreVex.Model
{
    /// <summary>
    /// Turn texture (BoardToMaskConverter.GetTurnMask): pairing pattern, the turn card's rank, the
    /// ranks of the highest and second distinct card (72 = seven or lower), suits and
    /// connectedness. FilterConverter's Broadway_X / Low_X names are the turn card's rank bits
    /// (Low_Smaller_T: below eight).
    /// </summary>
    [Flags]
    public enum TurnBoard : long
    {
        xxyz = 1L << 0,
        xxyy = 1L << 1,
        xxxy = 1L << 2,
        xxxx = 1L << 3,
        TurnCardA = 1L << 4,
        TurnCardK = 1L << 5,
        TurnCardQ = 1L << 6,
        TurnCardJ = 1L << 7,
        TurnCardT = 1L << 8,
        TurnCard9 = 1L << 9,
        TurnCard8 = 1L << 10,
        TurnCard72 = 1L << 11,
        TurnIsAnOverCard = 1L << 12,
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
        AllFourCardsOfOneSuit = 1L << 28,
        TurnIsTheThirdCardOfSuit = 1L << 29,
        FourDifferentSuitOnBoard = 1L << 30,
        AllFourCardsInRow = 1L << 31,
        AtLeast2CardsWith1Gap = 1L << 32,
        AllFourCardsInRowWithGap = 1L << 33,

        Broadway_A = TurnCardA,
        Broadway_K = TurnCardK,
        Broadway_Q = TurnCardQ,
        Broadway_J = TurnCardJ,
        Low_T = TurnCardT,
        Low_9 = TurnCard9,
        Low_8 = TurnCard8,
        Low_Smaller_T = TurnCard72,
    }
}
