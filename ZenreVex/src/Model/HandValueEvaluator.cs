using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// What a player's hole cards make with the board of one street: the made hand when the hole
    /// cards play (a pair classed by PairEvaluate with its kicker), plus straight and flush draws
    /// on the flop and turn.
    /// </summary>
    public static class HandValueEvaluator
    {
        private static readonly List<Card> Deck = (from r in "23456789TJQKA" from s in "shdc" select new Card(r.ToString() + s)).ToList();

        /// <summary>0 when the board has no cards yet on that street.</summary>
        public static HandValues GetHandValueMask(IEnumerable<Card> pocketCards, Board board, Streets street, bool isOmaha)
        {
            if (board.IsEmptyOnStreet(street))
                return 0;

            var pocket = pocketCards.ToList();
            var boardCards = board.Cards.Take((int)street).ToList();
            var hand = Evaluate(pocket, boardCards, isOmaha);
            var mask = GetMadeHand(pocket, boardCards, hand, isOmaha);

            if (street == Streets.Flop || street == Streets.Turn)
                mask |= GetDraws(pocket, boardCards, hand, isOmaha);
            return mask;
        }

        private static PokerHand Evaluate(List<Card> pocket, List<Card> boardCards, bool isOmaha)
        {
            return isOmaha ? PokerHandEvaluator.EvaluateOmaha(pocket, boardCards) : PokerHandEvaluator.Evaluate(pocket.Concat(boardCards).ToList());
        }

        /// <summary>In hold'em the hole cards play only when the hand beats the board alone; in Omaha two always do.</summary>
        private static bool HoleCardsPlay(PokerHand hand, List<Card> boardCards, bool isOmaha)
        {
            return isOmaha || hand.CompareTo(PokerHandEvaluator.Evaluate(boardCards)) > 0;
        }

        private static HandValues GetMadeHand(List<Card> pocket, List<Card> boardCards, PokerHand hand, bool isOmaha)
        {
            if (hand.Type >= PokerHands.Straight && HoleCardsPlay(hand, boardCards, isOmaha))
            {
                switch (hand.Type)
                {
                    case PokerHands.Straight: return HandValues.Straight;
                    case PokerHands.Flush: return HandValues.Flush;
                    case PokerHands.FullHouse: return HandValues.FullHouse;
                    case PokerHands.FourOfAKind: return HandValues.Quads;
                    default: return HandValues.StraightFlush;
                }
            }
            if (hand.Type == PokerHands.ThreeOfAKind)
            {
                int holeCardsOfRank = pocket.Count(x => x.Rank == hand.TopCardNmb && hand.Cards.Contains(x));
                if (holeCardsOfRank > 0)
                    return holeCardsOfRank == 2 ? HandValues.Set : HandValues.Trips;
            }
            // Both pairs hold a hole card when the board cards of the hand are all of different ranks.
            var boardInHand = boardCards.Where(x => hand.Cards.Contains(x)).ToList();
            if (hand.Type == PokerHands.TwoPairs && boardInHand.Select(x => x.Rank).Distinct().Count() == boardInHand.Count)
                return HandValues.TwoPair;

            var pair = isOmaha
                ? PairEvaluateOmaha.Evaluate(pocket, boardCards, hand)
                : new PairEvaluate(pocket, hand, PokerHandEvaluator.Evaluate(boardCards)).GetPairType();
            if (!pair.IsPair)
                return HandValues.NoMadeHand;
            switch (pair.PairType)
            {
                case PairTypes.OverPair: return HandValues.OverPair;
                case PairTypes.TopPair: return pair.KickerIndex == 1 ? HandValues.TopPairTopKicker : pair.KickerIndex <= 3 ? HandValues.TopPairGoodKicker : HandValues.TopPairWeakKicker;
                case PairTypes.MiddlePair: return HandValues.MiddlePair;
                case PairTypes.PocketMiddlePair: return HandValues.PocketMiddlePair;
                case PairTypes.LowPair: return HandValues.LowPair;
                default: return HandValues.PocketLowPair;
            }
        }

        /// <summary>
        /// Draws by outs: a flush draw when some card gives a flush that the hole cards play, an
        /// open-ended draw when cards of two or more ranks give a straight, a gutshot for one rank.
        /// </summary>
        private static HandValues GetDraws(List<Card> pocket, List<Card> boardCards, PokerHand hand, bool isOmaha)
        {
            HandValues mask = 0;
            var straightRanks = new HashSet<int>();
            foreach (var card in Deck.Where(x => !pocket.Contains(x) && !boardCards.Contains(x)))
            {
                var nextBoard = boardCards.Concat(new[] { card }).ToList();
                var next = Evaluate(pocket, nextBoard, isOmaha);
                if (!HoleCardsPlay(next, nextBoard, isOmaha))
                    continue;
                if (hand.Type < PokerHands.Flush && (next.Type == PokerHands.Flush || next.Type == PokerHands.StraightFlush))
                    mask |= HandValues.FlushDraw;
                if (hand.Type < PokerHands.Straight && next.Type == PokerHands.Straight)
                    straightRanks.Add(card.Rank);
            }
            if (straightRanks.Count >= 2)
                mask |= HandValues.OpenEndedStraightDraw;
            else if (straightRanks.Count == 1)
                mask |= HandValues.Gutshot;
            return mask;
        }
    }
}
