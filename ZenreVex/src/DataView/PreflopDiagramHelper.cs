/*
 * Holds the layout of the 13-by-13 preflop grid. A cell number is row * 13 + column, and rank
 * index 0 is the ace. Pairs lie on the diagonal, suited hands above it and offsuit hands below it.
 * The class converts between cell numbers and hand text such as "AKs", gives each cell's
 * combination count, and attaches the marker and line adorners.
 */
using System;using System.Globalization; using System.Diagnostics; using System;using System.Linq;using System.Text;using System.IO;using System.Runtime.CompilerServices;
using System.Collections.Generic; using System.Runtime.CompilerServices; using System.Windows.Media; using System.Windows; using System.Windows.Documents; using System.Windows.Input;
using System.Windows.Shapes; using ZenreVex.Common; using ZenreVex.Model; using ZenreVex.Poker;
using Common;

namespace ZenreVex.DataView
{
    public static class PreflopDiagramHelper
    {
        public static List<char> Suits = new List<char> {'s', 'c', 'h', 'd'};

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetAdorners(FrameworkElement diagramControl, PreflopDiagramSize size)
        {
            var adornerLayer = AdornerLayer.GetAdornerLayer(diagramControl);
            // If the control has no adorner layer above it, nothing is attached.
            if (adornerLayer == null)
            {
                return;
            }

            // Old adorners are removed before new ones are added, so a repeat call replaces them
            // instead of stacking copies.
            diagramControl.RemoveAdornersByType(typeof(PreflopDiagramCardsMarkers));
            diagramControl.RemoveAdornersByType(typeof(PreflopDiagramT5Lines));

            if (size.ShowGridLines)
            {
                adornerLayer.Add(new PreflopDiagramT5Lines(diagramControl));
            }

            if (size.ShowCardMarkers)
            {
                adornerLayer.Add(new PreflopDiagramCardsMarkers(diagramControl));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToPreflopCellAbbr(this int cellNmb)
        {
            // For example, cell 14 gives row 1, column 1, which is "KK".
            var row = cellNmb / 13;
            var col = cellNmb % 13;

            return ToPreflopCellAbbr(row, col);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToPreflopCellAbbr(int row, int col)
        {
            // Ranks ascend in this string, so 12 - index maps index 0 to 'A'.
            var cardsNames = "23456789TJQKA";
            var card1 = "";
            var card2 = "";
            var suitsLabel = "";

            if (row == col)
            {
                card1 = cardsNames[12 - col].ToString(CultureInfo.InvariantCulture);
                card2 = card1;
            }
            else if (row > col)
            {
                // Below the diagonal the column index is smaller and so holds the higher rank,
                // which goes first: row 1, column 0 gives "AKo".
                card1 = cardsNames[12 - col].ToString(CultureInfo.InvariantCulture);
                card2 = cardsNames[12 - row].ToString(CultureInfo.InvariantCulture);
                suitsLabel = "o";
            }
            else
            {
                // Above the diagonal the row holds the higher rank: row 0, column 1 gives "AKs".
                card1 = cardsNames[12 - row].ToString(CultureInfo.InvariantCulture);
                card2 = cardsNames[12 - col].ToString(CultureInfo.InvariantCulture);
                suitsLabel = "s";
            }

            return card1 + card2 + suitsLabel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetCellNmb(string cards)
        {
            return new PocketCardsHoldem(cards).GetPreflopCellNmb();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetCellNmbFromAJs(string cards)
        {
            var cardsNames = "AKQJT98765432";
            // Ranks descend in this string, so an index is directly a row or column. Any text not
            // ending in 's', pairs included, takes the offsuit branch.
            var isSuited = cards.EndsWith("s");

            var i1 = cardsNames.IndexOf(cards[0]);
            var i2 = cardsNames.IndexOf(cards[1]);

            // Suited text puts the first rank on the row, so "AKs" gives 1, "AKo" gives 13 and
            // "AA" gives 0. The higher rank must come first, because "KAs" lands on 13, the AKo
            // cell.
            return (isSuited) ? GetCellNmb(i1, i2) : GetCellNmb(i2, i1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetCellNmb(int row, int column)
        {
            return column + row * 13;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetCellWeight(int cellNmb)
        {
            var col = cellNmb % 13;
            var row = cellNmb / 13;

            // The weight is the number of card combinations in the cell with four suits: 6 for a
            // pair, 4 for suited and 12 for offsuit.
            if (row == col)
            {
                return 6;
            }
            if (row < col)
            {
                return 4;
            }
            if (row > col)
            {
                return 12;
            }

            throw new ArgumentException(cellNmb.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetColumn(int cellNmb)
        {
            // This uses the same split as ToPreflopCellAbbr(int), so cell 27 is row 2, column 1.
            return cellNmb % 13;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetRow(int cellNmb)
        {
            return cellNmb / 13;
        }
    }

}
