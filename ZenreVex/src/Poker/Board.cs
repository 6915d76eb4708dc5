using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Board texture on flop, turn and river. High/Second/Third cards are the highest cards of
    /// distinct ranks (null when the board has fewer ranks); suit and pairing tests count exactly
    /// (IsFlop2f: the most common suit occurs exactly twice).
    /// </summary>
    public class Board
    {
        public List<Card> Cards { get; }

        public Board(string board)
        {
            Cards = board.GetCards();
        }

        public bool IsEmptyOnStreet(Streets street) => street == Streets.Preflop || Cards.Count < (int) street;

        private List<Card> FlopBoardCards => Cards.FlopCards().ToList();
        public List<Card> TurnBoardCards => Cards.TurnCards().ToList();
        private List<Card> RiverBoardCards => Cards.Take(5).ToList();

        public Card TurnCard => Cards[3];
        public Card RiverCard => Cards[4];

        #region Flop

        public Card FlopHighCard => DistinctCard(FlopBoardCards, 0);
        public Card FlopSecondCard => DistinctCard(FlopBoardCards, 1);
        public Card FlopThirdCard => DistinctCard(FlopBoardCards, 2);

        public bool IsFlopXXX => Pattern(FlopBoardCards) == "3";

        /// <summary>A paired (not trips) flop: the pair's rank and the odd card's rank.</summary>
        public bool IsFlopPaired(out int pairRank, out int otherRank)
        {
            pairRank = 0;
            otherRank = 0;
            if (Pattern(FlopBoardCards) != "21")
                return false;
            var groups = RankGroups(FlopBoardCards);
            pairRank = groups[0].Key;
            otherRank = groups[1].Key;
            return true;
        }

        public bool IsFlop3f => MaxSuitCount(FlopBoardCards) == 3;
        public bool IsFlop2f => MaxSuitCount(FlopBoardCards) == 2;

        /// <summary>Rank distance between the highest and the middle flop card.</summary>
        public int GapFlop1 => SortedRanks(FlopBoardCards)[0] - SortedRanks(FlopBoardCards)[1];

        /// <summary>Rank distance between the middle and the lowest flop card.</summary>
        public int GapFlop2 => SortedRanks(FlopBoardCards)[1] - SortedRanks(FlopBoardCards)[2];

        #endregion

        #region Turn

        public Card TurnHighCard => DistinctCard(TurnBoardCards, 0);
        public Card TurnSecondCard => DistinctCard(TurnBoardCards, 1);

        public bool IsTurnXXYZ => Pattern(TurnBoardCards) == "211";
        public bool IsTurnXXYY => Pattern(TurnBoardCards) == "22";
        public bool IsTurnXXXY => Pattern(TurnBoardCards) == "31";
        public bool IsTurnXXXX => Pattern(TurnBoardCards) == "4";

        public bool IsTurnOverCard => FlopBoardCards.All(c => c.Rank < TurnCard.Rank);

        public bool IsTurn2f => MaxSuitCount(TurnBoardCards) == 2;
        public bool IsTurnBoard3f => MaxSuitCount(TurnBoardCards) == 3;
        public bool IsTurnBoard4f => MaxSuitCount(TurnBoardCards) == 4;
        public bool IsTurnBoardRainbow => TurnBoardCards.Select(c => c.Suit).Distinct().Count() == 4;

        /// <summary>Four distinct ranks in a row (the ace also plays low).</summary>
        public bool IsTurnBoard4s => HasRun(TurnBoardCards, 4, 3);

        /// <summary>Four distinct ranks within five in a row, one missing inside (e.g. 9-8-6-5).</summary>
        public bool IsTurnBoardInARowWith1Gap => HasRun(TurnBoardCards, 4, 4);

        /// <summary>Smallest non-zero distance between neighbouring turn-board ranks; 0 if all are equal.</summary>
        public int MinNonZeroGapTurn
        {
            get
            {
                var ranks = SortedRanks(TurnBoardCards).Distinct().ToList();
                return ranks.Count < 2 ? 0 : Enumerable.Range(1, ranks.Count - 1).Min(i => ranks[i - 1] - ranks[i]);
            }
        }

        #endregion

        #region River

        public Card RiverHighCard => DistinctCard(RiverBoardCards, 0);
        public Card RiverSecondCard => DistinctCard(RiverBoardCards, 1);

        public bool IsRiverXXYYZ => Pattern(RiverBoardCards) == "221";
        public bool IsRiverXXXYZ => Pattern(RiverBoardCards) == "311";
        public bool IsRiverXXXYY => Pattern(RiverBoardCards) == "32";
        public bool IsRiverXXXXY => Pattern(RiverBoardCards) == "41";

        public bool IsRiverOvercard => TurnBoardCards.All(c => c.Rank < RiverCard.Rank);

        public bool IsRiverBoard3f => MaxSuitCount(RiverBoardCards) == 3;
        public bool IsRiverBoard4f => MaxSuitCount(RiverBoardCards) == 4;
        public bool IsRiverBoard5f => MaxSuitCount(RiverBoardCards) == 5;

        /// <summary>Five ranks in a row: a straight on board.</summary>
        public bool IsRiver5s => HasRun(RiverBoardCards, 5, 4);

        public bool IsRiverBoard4s => HasRun(RiverBoardCards, 4, 3);

        public bool IsRiverBoardInARowWith1Gap => HasRun(RiverBoardCards, 4, 4);

        #endregion

        private static Card DistinctCard(List<Card> cards, int index) =>
            cards.OrderByDescending(c => c.Rank).SelectDistictCards().ElementAtOrDefault(index);

        private static List<int> SortedRanks(List<Card> cards) => cards.Select(c => c.Rank).OrderByDescending(r => r).ToList();

        private static List<IGrouping<int, Card>> RankGroups(List<Card> cards) =>
            cards.GroupBy(c => c.Rank).OrderByDescending(g => g.Count()).ThenByDescending(g => g.Key).ToList();

        /// <summary>Sizes of the rank groups, biggest first: "211" is one pair and two odd cards.</summary>
        private static string Pattern(List<Card> cards) => string.Concat(RankGroups(cards).Select(g => g.Count()));

        private static int MaxSuitCount(List<Card> cards) => cards.Count == 0 ? 0 : cards.GroupBy(c => c.Suit).Max(g => g.Count());

        /// <summary>
        /// True when some <paramref name="count"/> distinct ranks span exactly <paramref name="span"/>
        /// (highest minus lowest); the ace counts as 14 and as 1.
        /// </summary>
        private static bool HasRun(List<Card> cards, int count, int span)
        {
            var ranks = new HashSet<int>(cards.Select(c => c.Rank));
            if (ranks.Contains(14))
                ranks.Add(1);
            for (int low = 1; low + span <= 14; low++)
            {
                if (ranks.Contains(low) && ranks.Contains(low + span) && Enumerable.Range(low, span + 1).Count(ranks.Contains) == count)
                    return true;
            }
            return false;
        }
    }
}
