/*
 * Holds integer totals for one graph interval: a hand count and four won amounts, each repeated in
 * BB. It does no calculation or validation.
 */
namespace ZenreVex.DataModel
{
    using System;

    public class GraphIntervalData
    {
        public int HandsCount { get; set; }

        public int AmountWon { get; set; }
        public int AmountWonWithoutSD { get; set; }
        public int AmountWonOnSD { get; set; }
        public int AllInEv { get; set; }

        public int AmountWonInBB { get; set; }
        public int AmountWonWithoutSDInBB { get; set; }
        public int AmountWonOnSDInBB { get; set; }
        public int AllInEvInBB { get; set; }

        /// <summary>
        /// Date is a public field rather than a property, so it stays DateTime.MinValue until a
        /// caller sets it.
        /// </summary>
        public DateTime Date;

        public GraphIntervalData()
        {

        }
    }
}
