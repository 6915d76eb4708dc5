/*
 * Classifies the one-pair holding hero makes with at least one hole card: whether there is such a
 * pair, its kind (top, over, middle or low, with pocket variants) and a kicker rank index.
 * GetPairType rejects hands where the board alone is a straight or better (other than a full
 * house), hands that are not a pair, two pair or a full house from a pocket pair, and hands where
 * no hero card is part of the best hand. When the board is paired, it evaluates the board cards
 * passed through SelectDistictCards together with hero's used cards. It then fills PairEvalRes
 * from the static helpers PairType and KickerIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex
{
	public class PairEvaluate : IPairEvaluate
	{
		private List<ZenreVex.Poker.Card> _heroCards;

		private PokerHand _pokerHand;

		private PokerHand _boardHand;

		private PokerHand _boardHandWithoutHeroCards;

		public PairEvaluate(List<ZenreVex.Poker.Card> heroCards, PokerHand pokerHand, PokerHand boardHand)
		{
			_heroCards = heroCards;
			_pokerHand = pokerHand;
			_boardHand = boardHand;
		}

		public PairEvalRes GetPairType()
		{
			PairEvalRes pairEvalRes = new PairEvalRes();
			if (_boardHand.Type.MoreOrEqualThen(ZenreVex.Poker.PokerHands.Straight) && _boardHand.Type != ZenreVex.Poker.PokerHands.FullHouse)
			{
				return pairEvalRes;
			}
			if (_pokerHand.Type != ZenreVex.Poker.PokerHands.Pair && _pokerHand.Type != ZenreVex.Poker.PokerHands.TwoPairs)
			{
				if (_pokerHand.Type != ZenreVex.Poker.PokerHands.FullHouse || !_heroCards.IsPair())
				{
					return pairEvalRes;
				}
			}
			// Counts only hero cards that are part of the evaluated best hand; if none are, hero
			// contributes nothing and a default result is returned.
			List<ZenreVex.Poker.Card> heroCardsInBoard = _heroCards.Intersect(_pokerHand.Cards.ToList()).ToList();
			if (heroCardsInBoard.Count == 0)
			{
				return pairEvalRes;
			}
			bool pocket = heroCardsInBoard.IsPair();
			// On a two-pair board, if the board's second pair outranks hero's highest used card,
			// no pair is reported.
			if (_boardHand.Type == ZenreVex.Poker.PokerHands.TwoPairs && _boardHand.SecondCardNmb > heroCardsInBoard.Max((ZenreVex.Poker.Card c) => c.Rank))
			{
				return pairEvalRes;
			}
			PokerHand pokerHand = _pokerHand;
			if (_boardHand.Type.MoreOrEqualThen(ZenreVex.Poker.PokerHands.Pair))
			{
				pokerHand = PokerHandEvaluator.Evaluate(_boardHand.Cards.SelectDistictCards().Union(heroCardsInBoard).ToList());
			}
			else if (_pokerHand.Type.MoreOrEqualThen(ZenreVex.Poker.PokerHands.TwoPairs))
			{
				return pairEvalRes;
			}
			if (pokerHand.Type != ZenreVex.Poker.PokerHands.Pair)
			{
				return pairEvalRes;
			}
			pairEvalRes.IsPair = true;
			pairEvalRes.PairType = PairType(pokerHand, _boardHand.Cards, pocket);
			// A pocket pair always gets kicker index 1; when KickerIndex returns null, the index
			// becomes 14.
			pairEvalRes.KickerIndex = (pocket ? 1 : (KickerIndex(pokerHand, heroCardsInBoard) ?? 14));
			if (_pokerHand.Type == ZenreVex.Poker.PokerHands.FullHouse)
			{
				pairEvalRes.KickerIndex = 1;
			}
			return pairEvalRes;
		}

		/// <summary>
		/// Compares the pair rank with the first two entries of the sorted distinct board values.
		/// For example, with board ranks 12, 9, 4, a non-pocket pair of 9s gives MiddlePair; a pair
		/// of 8s is below 9 and gives LowPair. A pair between the top and second ranks but at rank
		/// 6 or lower also counts as low.
		/// </summary>
		public static ZenreVex.Poker.PairTypes PairType(PokerHand pokerHand, List<ZenreVex.Poker.Card> boardCards, bool isPocket)
		{
			List<int> list = boardCards.GetCardValuesSorted().Distinct().ToList();
			int topBoardRank = list.ElementAt(0);
			int secondBoardRank = ((list.Count > 1) ? list.ElementAt(1) : 0);
			if (pokerHand.TopCardNmb >= topBoardRank)
			{
				if (!isPocket)
				{
					return ZenreVex.Poker.PairTypes.TopPair;
				}
				return ZenreVex.Poker.PairTypes.OverPair;
			}
			if (pokerHand.TopCardNmb < topBoardRank && pokerHand.TopCardNmb >= secondBoardRank)
			{
				if (pokerHand.TopCardNmb >= 7)
				{
					if (isPocket)
					{
						return ZenreVex.Poker.PairTypes.PocketMiddlePair;
					}
					return ZenreVex.Poker.PairTypes.MiddlePair;
				}
			}
			if (pokerHand.TopCardNmb < secondBoardRank || pokerHand.TopCardNmb <= 6)
			{
				if (isPocket)
				{
					return ZenreVex.Poker.PairTypes.PocketLowPair;
				}
				return ZenreVex.Poker.PairTypes.LowPair;
			}
			throw new Exception("Can't determine pair type");
		}

		/// <summary>
		/// Takes as kicker the first hero card not of the pair rank; if every hero card is of the
		/// pair rank, it uses SecondCardNmb instead. It returns null when the single used hero card
		/// is a pair card. The index is the kicker's 1-based position in ranks 14 down to 2, after
		/// removing the hand's other ranks. For example, an Ace in the hand lifts a King kicker to
		/// index 1.
		/// </summary>
		public static int? KickerIndex(PokerHand pokerHand, List<ZenreVex.Poker.Card> heroCardsInHand)
		{
			ZenreVex.Poker.Card card = heroCardsInHand.FirstOrDefault((ZenreVex.Poker.Card c) => c.Rank != pokerHand.TopCardNmb);
			if (card == null && heroCardsInHand.Count == 1)
			{
				return null;
			}
			int kickerNumber = ((card != null) ? card.Rank : pokerHand.SecondCardNmb);
			List<int> list = new List<int>
			{
				pokerHand.TopCardNmb,
				pokerHand.SecondCardNmb,
				pokerHand.ThirdCardNmb,
				pokerHand.FourthCardNmb,
				pokerHand.FifthCardNmb
			};
			if (list.Contains(kickerNumber))
			{
				// Removes the kicker's own rank so it stays in the ranking list that IndexOf
				// searches.
				list.RemoveAll((int x) => x == kickerNumber);
			}
			List<int> list2 = new List<int>
			{
				14, 13, 12, 11, 10, 9, 8, 7, 6, 5,
				4, 3, 2
			}.Except(list).ToList();
			return list2.IndexOf(kickerNumber) + 1;
		}

		/// <summary>
		/// True only when SelectDistictCards drops exactly one card, for example 4 distinct cards
		/// out of 5.
		/// </summary>
		public static bool HasPairedCards(List<ZenreVex.Poker.Card> boardCards)
		{
			return boardCards.Count - boardCards.SelectDistictCards().Count() == 1;
		}
	}
}
