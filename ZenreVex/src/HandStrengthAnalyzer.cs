/*
 * Builds bitmasks, per player nickname, of each player's hand value on the flop, turn and river,
 * plus masks of the board itself. It then tests filters against those masks. A HandStrengthProxy
 * holds a boolean expression whose cell keys are replaced by the True/False results of per-cell
 * mask tests, and HandStrengthExpressionHelper evaluates the resulting string. Compare returns a
 * strict Case result and a looser Opp result, while HitsCase returns only Case-style matching. In
 * a filter cell, a zero mask leaves that street unconstrained.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex
{
    public class HandStrengthAnalyzer
    {
        /// <summary>
        /// Keyed by nickname. ToDictionary throws if two players share a nickname.
        /// </summary>
        private readonly Dictionary<string, HandHsMask> handMasks;

        /// <summary>Masks of each player's hand values and of the board, by nickname.</summary>
        public HandStrengthAnalyzer(Hand hand)
        {
            // A null board is turned into an empty string before the Board is built.
            var board = new Board(hand.Board ?? "");
            // The board masks are the same for every player; only the hand value masks differ per
            // player.
            handMasks = hand.Players.ToDictionary(x => x.Nickname, x => new HandHsMask
            {
                FlopHandValueMask = GetHandValue(Streets.Flop, x, board, hand.IsOmaha),
                TurnHandValueMask = GetHandValue(Streets.Turn, x, board, hand.IsOmaha),
                RiverHandValueMask = GetHandValue(Streets.River, x, board, hand.IsOmaha),
                FlopBoardMask = BoardToMaskConverter.GetFlopMask(board),
                TurnBoardMask = BoardToMaskConverter.GetTurnMask(board),
                RiverBoardMask = BoardToMaskConverter.GetRiverMask(board)
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CaseOpp CheckHandForFilter(HandStrengthProxy hsProxy, string nickname)
        {
            // The indexer throws KeyNotFoundException for an unknown nickname, whereas HitsCase
            // looks the nickname up with TryGetValue.
            return Compare(hsProxy, handMasks[nickname]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HitsCase(HandStrengthProxy hsProxy, string nickname)
        {
            return !handMasks.TryGetValue(nickname, out var value)
                ? hsProxy.Exression != string.Empty
                : HitCase(hsProxy, handMasks[nickname]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private HandValues GetHandValue(Streets street, PlayerInHand player, Board board, bool isOmaha)
        {
            // A player with unknown cards gets 0. ANDing 0 with any nonzero filter mask fails, so
            // such a player never satisfies a hand value constraint.
            return !player.IsCardsKnown ? 0 : HandValueEvaluator.GetHandValueMask(player.PocketCards.Cards, board, street, isOmaha);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CaseOpp Compare(HandStrengthProxy hsProxy, HandHsMask handMask)
        {
            var expression = hsProxy.Exression;
            // A second copy of the expression is filled with the looser Opp results of each cell.
            var oppExpression = hsProxy.Exression;
            foreach (var current in hsProxy.Cells)
            {
                var cellResult = Compare(current.Value, handMask);
                // String Replace substitutes every occurrence of the cell key.
                expression = expression.Replace(current.Key, cellResult.Case.ToString());
                // For a cell that requires a board hit, a negated reference whose Opp is true
                // becomes False as a whole. For example, "!A" with Opp true yields "False" rather
                // than "!True".
                if (current.Value.RequiresBoardHit && oppExpression.Contains("!" + current.Key) && cellResult.Opp)
                {
                    oppExpression = oppExpression.Replace("!" + current.Key, "False");
                    continue;
                }

                oppExpression = oppExpression.Replace(current.Key, cellResult.Opp.ToString());
            }

            // Any remaining negated cell that is Opp-true stays true. For example, "!B" with B Opp
            // true becomes "!True" and then "True".
            oppExpression = oppExpression.Replace("!True", "True");
            var isCase = HandStrengthExpressionHelper.Evaluate(expression);
            var caseOpp = new CaseOpp
            {
                Case = isCase,
                Opp = isCase || HandStrengthExpressionHelper.Evaluate(oppExpression)
            };
            return caseOpp;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitCase(HandStrengthProxy hsProxy, HandHsMask handMask)
        {
            var expression = hsProxy.Exression;
            // With no expression there is no filter, so every hand matches.
            if (string.IsNullOrEmpty(expression))
            {
                return true;
            }

            // A single cell is tested directly, which skips the string replacement and evaluation.
            if (hsProxy.IsSingleCellExpression)
            {
                var hsCell = hsProxy.Cells.First();
                return HitCase(hsCell.Value, handMask);
            }

            using var enumerator = hsProxy.Cells.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var current = enumerator.Current;
                expression = expression.Replace(current.Key, HitCase(current.Value, handMask).ToString());
            }
            return HandStrengthExpressionHelper.Evaluate(expression);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitCase(HandStrengthCardCell filterCellMask, HandHsMask handMask)
        {
            // A street passes if its filter mask is 0 or shares any bit with the hand. For
            // example, a filter flop mask of 0b0110 passes a hand of 0b0100 but fails a hand of
            // 0b1000.
            return (filterCellMask.FlopHandValueMask == 0 ||
                    (handMask.FlopHandValueMask & filterCellMask.FlopHandValueMask) > 0) &&
                   (filterCellMask.TurnHandValueMask == 0 ||
                    (handMask.TurnHandValueMask & filterCellMask.TurnHandValueMask) > 0) &&
                   (filterCellMask.RiverHandValueMask == 0 ||
                    (handMask.RiverHandValueMask & filterCellMask.RiverHandValueMask) > 0) && CompareBoard(filterCellMask, handMask);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CaseOpp Compare(HandStrengthCardCell filterCellMask, HandHsMask handMask)
        {
            // In this mode only the river mask is tested, so a cell whose river mask is 0 can
            // never be a case.
            var isCase = Settings.Instance.ShowHandstrengthPf
                ? (handMask.RiverHandValueMask & filterCellMask.RiverHandValueMask) > 0 &&
                  CompareBoard(filterCellMask, handMask)
                : (filterCellMask.FlopHandValueMask == 0 ||
                   (handMask.FlopHandValueMask & filterCellMask.FlopHandValueMask) > 0) &&
                  (filterCellMask.TurnHandValueMask == 0 ||
                   (handMask.TurnHandValueMask & filterCellMask.TurnHandValueMask) > 0) &&
                  (filterCellMask.RiverHandValueMask == 0 ||
                   (handMask.RiverHandValueMask & filterCellMask.RiverHandValueMask) > 0) &&
                  CompareBoard(filterCellMask, handMask);
            var result = new CaseOpp
            {
                Case = isCase
            };
            // && binds tighter than ||. Opp therefore needs a board match plus either a cell with
            // no hand value constraint or a nonzero player flop value, meaning known cards
            // evaluated on the flop.
            result.Opp = isCase || (filterCellMask.FlopHandValueMask == 0 && filterCellMask.TurnHandValueMask == 0 &&
                                  filterCellMask.RiverHandValueMask == 0 ||
                                  handMask.FlopHandValueMask > 0) && CompareBoard(filterCellMask, handMask);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CompareBoard(HandStrengthCardCell filterCellMask, HandHsMask handMask)
        {
            // Each board street passes if its filter mask is 0 or overlaps the board's mask, and
            // all three streets must pass.
            return (filterCellMask.FlopBoardMask == 0 ||
                    (handMask.FlopBoardMask & filterCellMask.FlopBoardMask) > 0) &&
                   (filterCellMask.TurnBoardMask == 0 ||
                    (handMask.TurnBoardMask & filterCellMask.TurnBoardMask) > 0) &&
                   ((handMask.RiverBoardMask & filterCellMask.RiverBoardMask) > 0 ||
                    filterCellMask.RiverBoardMask == 0);
        }
    }
}
