/*
 * Orders winnings report rows by the position held in each row's title, keeping Straddle ahead of
 * every other position and ordering the rest by enum value in the chosen SortDirection.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;
using System;
using System.Collections;
using System.ComponentModel;

namespace ZenreVex.DataView
{
    public class PositionsReportSorter : ICustomSorter, IComparer
    {
        #region Implementation of ICustomSorter

        public int Compare(Object x, Object y)
        {
            Positions posX = x.Cast<WinningsReportRow>().Title.Cast<Positions>();
            Positions posY = y.Cast<WinningsReportRow>().Title.Cast<Positions>();
            if (posX == posY)
                return 0;
            // Straddle is checked before SortDirection, so it stays first even when sorting
            // descending.
            if (posX == Positions.Straddle)
                return -1;
            if (posY == Positions.Straddle)
                return 1;
            if (SortDirection == ListSortDirection.Ascending)
                return (posX <= posY) ? -1 : 1;
            return (posX <= posY) ? 1 : -1;
        }

        public ListSortDirection SortDirection { get; set; }

        #endregion
    }
}
