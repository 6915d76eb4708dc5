using System;

namespace ZenreVex.Model
{
    /// <summary>
    /// Flop texture (BoardToMaskConverter.GetFlopMask): the ranks of the highest, second and third
    /// distinct card (72 = seven or lower), pairing, suits and connectedness. The Flop*Card_X names
    /// that FilterConverter writes are aliases of the same bits.
    /// </summary>
    [Flags]
    public enum FlopBoard : long
    {
        /// <summary>
        /// Masks are combinations of these bits, so renumbering one changes what every existing
        /// mask means.
        /// </summary>
        HighCardA = 1L << 0,
        HighCardK = 1L << 1,
        HighCardQ = 1L << 2,
        HighCardJ = 1L << 3,
        HighCardT = 1L << 4,
        HighCard9 = 1L << 5,
        HighCard8 = 1L << 6,
        HighCard72 = 1L << 7,
        /// <summary>
        /// There is no SecondCardA and no ThirdCardA or ThirdCardK. With distinct ranks in
        /// descending order, the second card can be at most a K and the third at most a Q.
        /// </summary>
        SecondCardK = 1L << 8,
        SecondCardQ = 1L << 9,
        SecondCardJ = 1L << 10,
        SecondCardT = 1L << 11,
        SecondCard9 = 1L << 12,
        SecondCard8 = 1L << 13,
        SecondCard72 = 1L << 14,
        ThirdCardQ = 1L << 15,
        ThirdCardJ = 1L << 16,
        ThirdCardT = 1L << 17,
        ThirdCard9 = 1L << 18,
        ThirdCard8 = 1L << 19,
        ThirdCard72 = 1L << 20,
        ThreeOnBoard = 1L << 21,
        BoardPairedBelowThirdCard = 1L << 22,
        BoardPairedAboveThirdCard = 1L << 23,
        AllThreeCardsOfOneSuit = 1L << 24,
        ExactlyTwoCardsOfOneSuit = 1L << 25,
        AllThreeCardsOfDifferrentSuit = 1L << 26,
        AllThreeCardsInARow = 1L << 27,
        CardsAreInARow1Gap = 1L << 28,
        CardsAreInARow2Gap = 1L << 29,
        AnyTwoCardsAreConnected = 1L << 30,
        TwoCardsAreGapped = 1L << 31,

        /// <summary>
        /// Aliases share values with the names above, so Enum.ToString or GetName on such a value
        /// may return either name.
        /// </summary>
        FlopHighCard_Q = HighCardQ,
        FlopHighCard_J = HighCardJ,
        FlopHighCard_T = HighCardT,
        FlopHighCard_9 = HighCard9,
        FlopHighCard_8 = HighCard8,
        FlopSecondCard_Q = SecondCardQ,
        FlopSecondCard_J = SecondCardJ,
        FlopSecondCard_T = SecondCardT,
        FlopSecondCard_9 = SecondCard9,
        FlopSecondCard_8 = SecondCard8,
        FlopThirdCard_Q = ThirdCardQ,
        FlopThirdCard_J = ThirdCardJ,
        FlopThirdCard_T = ThirdCardT,
        FlopThirdCard_9 = ThirdCard9,
        FlopThirdCard_8 = ThirdCard8,
    }
}
