using System;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The change of the win graph over a period: WinGraphPoint minus an earlier point.
    /// </summary>
    public struct WinGraphVector
    {
        public TimeSpan Period;
        public int HandsCount;
        public double AmountWon;
        public double AmountWonAtSD;
        public double AmountWonWithoutSD;
        public double AllinEV;
        public double AmountWonInBB;
        public double AmountWonAtSDInBB;
        public double AmountWonWithoutSDInBB;
        public double AllinEVInBB;
        public TimeSpan TimePlayed;
    }
}
