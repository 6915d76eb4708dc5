using System;
using System.Collections.Generic;

namespace ZenreVex.Poker
{
    /// <summary>
    /// An evaluated hand: its category, the (at most five) cards that make it, ordered by weight,
    /// and the ranks that decide between hands of one category (0 where there is none): the pair,
    /// trips or quads rank first, then the second pair or the kickers high to low; the top card
    /// for a straight (5 for the wheel).
    /// </summary>
    public class PokerHand : IComparable<PokerHand>
    {
        public PokerHands Type { get; }
        public List<Card> Cards { get; }
        public int TopCardNmb => Rank(0);
        public int SecondCardNmb => Rank(1);
        public int ThirdCardNmb => Rank(2);
        public int FourthCardNmb => Rank(3);
        public int FifthCardNmb => Rank(4);

        private readonly List<int> _ranks;

        public PokerHand(PokerHands type, List<Card> cards, List<int> ranks)
        {
            Type = type;
            Cards = cards;
            _ranks = ranks;
        }

        private int Rank(int index) => index < _ranks.Count ? _ranks[index] : 0;

        public int CompareTo(PokerHand other)
        {
            if (other == null)
                return 1;
            if (Type != other.Type)
                return Type.CompareTo(other.Type);
            for (int i = 0; i < 5; i++)
            {
                var result = Rank(i).CompareTo(other.Rank(i));
                if (result != 0)
                    return result;
            }
            return 0;
        }

        public override string ToString() => Type + " " + Cards.ToCardsString();
    }
}
