using System;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// The 2.0 turn board flags, one bit each in this order (no first-commit file fixes the values).
    /// A, KJ and TLower are the rank of the turn card, which FilterConverter expands; the other names carry over by name.
    /// </summary>
    [Flags]
    public enum TurnBoard
    {
        A = 1 << 0,
        KJ = 1 << 1,
        TLower = 1 << 2,
        xxyz = 1 << 3,
        xxyy = 1 << 4,
        xxxy = 1 << 5,
        xxxx = 1 << 6,
        TurnIsAnOverCard = 1 << 7,
        AllFourCardsOfOneSuit = 1 << 8,
        TurnIsTheThirdCardOfSuit = 1 << 9,
        FourDifferentSuitOnBoard = 1 << 10,
        AllFourCardsInRow = 1 << 11,
        AtLeast2CardsWith1Gap = 1 << 12,
        AllFourCardsInRowWithGap = 1 << 13
    }
}
