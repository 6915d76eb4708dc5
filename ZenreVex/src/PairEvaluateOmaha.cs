/*
 * Decides whether a Hold'em-style evaluated Omaha hand counts as a pair-class holding, and if so
 * sets its pair type and kicker index. Evaluate takes the best made hand and splits its cards into
 * the pocket cards and board cards it uses. It then combines IsPair and IsTrips checks on those
 * parts to spot pocket pairs, two pairs that lean on a pocket or board pair, and full houses built
 * from a pocket pair plus board trips. Pair type and kicker are computed by the shared
 * PairEvaluate helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using CalsaLia;
using ZenreVex.Poker;

namespace ZenreVex
{
    public class PairEvaluateOmaha
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PairEvalRes Evaluate(List<Card> pocketCards, List<Card> boardCards, PokerHand pokerHand)
        {
            PairEvalRes pairEvalRes = new PairEvalRes();
            // Hand types ordered at or above Straight return an empty result, except FullHouse. A
            // full house can still be a pocket pair over board trips.
            if (pokerHand.Type >= PokerHands.Straight && pokerHand.Type != PokerHands.FullHouse)
            {
                return pairEvalRes;
            }

            // Omaha hands must use exactly two hole cards, so any other count means the hand and
            // pocket lists disagree, and the method throws.
            List<Card> pocketCardsInHand = pocketCards.Where(x => pokerHand.Cards.Contains(x)).ToList();
            if (pocketCardsInHand.Count != 2)
            {
                throw new InvalidOperationException("Pocket cards in hand value count can't be " + pocketCardsInHand.Count);
            }

            List<Card> boardCardsInHand = boardCards.Where(x => pokerHand.Cards.Contains(x)).ToList();
            bool hittedBoardPair = PairEvaluateOmaha.HitBoardPair(pocketCardsInHand, boardCardsInHand, pokerHand);
            bool isPocketPair = PairEvaluateOmaha.IsPair(pocketCardsInHand);
            bool isTwoPairWithPocketPair = (pokerHand.Type == PokerHands.TwoPairs) && isPocketPair;
            // For a two-pair hand without a pocket pair, this asks whether the board part of the
            // hand itself holds a pair.
            bool pairedCardsInHand = !isPocketPair && (pokerHand.Type == PokerHands.TwoPairs) ? PairEvaluate.HasPairedCards(boardCardsInHand) : false;
            if ((pokerHand.Type == PokerHands.Pair || isTwoPairWithPocketPair) || (hittedBoardPair || pairedCardsInHand))
            {
                pairEvalRes.IsPair = true;
                if (isPocketPair)
                {
                    // For a pocket pair, the hand is re-evaluated from the two pocket cards plus
                    // the board cards passed through SelectDistictCards. PairType therefore sees
                    // the pocket pair's own strength rather than the full made hand.
                    PokerHand handWithoutBoard = PokerHandEvaluator.Evaluate(pocketCardsInHand.Union(boardCardsInHand.SelectDistictCards()).ToList<Card>());
                    pairEvalRes.PairType = PairEvaluate.PairType(handWithoutBoard, boardCards, isPocketPair);
                    pairEvalRes.KickerIndex = 1;
                    return pairEvalRes;
                }
                pairEvalRes.PairType = PairEvaluate.PairType(pokerHand, boardCards, isPocketPair);
                // When PairEvaluate.KickerIndex gives null, the kicker index falls back to 14.
                pairEvalRes.KickerIndex = PairEvaluate.KickerIndex(pokerHand, pocketCardsInHand) ?? 14;
            }
            return pairEvalRes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool HitBoardPair(List<Card> pocketCardsInHand, List<Card> boardCardsInHand, PokerHand hand)
        {
            // This is true for a pocket pair combined with three same-rank board cards, e.g. 7-7
            // in hand with K-K-K on board.
            return PairEvaluateOmaha.IsTrips(boardCardsInHand) && PairEvaluateOmaha.IsPair(pocketCardsInHand);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsTrips(List<Card> boardCardsInHand)
        {
            Dictionary<int, int> dictionary = new Dictionary<int, int>();
            foreach (Card card in boardCardsInHand)
            {
                dictionary.AddOrIncrement<int>(card.Rank, 1);
            }
            // Only a rank seen exactly three times counts, so four of a rank or an empty list give
            // false.
            return dictionary.Values.Contains(3);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsPair(List<Card> cards)
        {
            // Only the first two cards are compared, and a list shorter than two throws from the
            // indexer.
            return (cards[0].Rank == cards[1].Rank);
        }
    }
}
