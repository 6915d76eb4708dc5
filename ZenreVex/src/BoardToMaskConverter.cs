/*
 * Turns a Board into feature masks for the flop, turn and river, one static method per street.
 * Each method returns a FlopBoard, TurnBoard or RiverBoard value built by OR-ing flags. Each first
 * asks the board whether its street is empty and returns 0 if so. Otherwise it reads rank,
 * pairing, suit and gap properties from Board and adds one flag per matched condition. Rank groups
 * share one shape: ranks with a case get a named flag, and every other rank falls into the 72 flag
 * of that group.
 */
using System.Linq;
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex
{
    /// <summary>
    /// Has no fields, so the same Board can be passed to all three methods in any order.
    /// </summary>
    public class BoardToMaskConverter
    {
        /// <summary>
        /// Builds the flop mask from independent groups: high, second and third card ranks,
        /// pairing, suit pattern and gap pattern. NoInlining keeps the JIT from inlining the method
        /// into callers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static FlopBoard GetFlopMask(Board board)
        {
            FlopBoard mask = new FlopBoard();

            // An empty flop yields 0, the value with no flags set, and none of the flop properties
            // below are read.
            if (board.IsEmptyOnStreet(Streets.Flop))
            {
                return 0;
            }

            mask = 0;
            // Always adds exactly one high card flag: ranks 8 to 14 have their own, and any rank
            // below 8 lands in HighCard72.
            switch (board.FlopHighCard.Rank)
            {
                case 14:
                    mask |= FlopBoard.HighCardA;
                    break;
                case 13:
                    mask |= FlopBoard.HighCardK;
                    break;
                case 12:
                    mask |= FlopBoard.HighCardQ;
                    break;
                case 11:
                    mask |= FlopBoard.HighCardJ;
                    break;
                case 10:
                    mask |= FlopBoard.HighCardT;
                    break;
                case 9:
                    mask |= FlopBoard.HighCard9;
                    break;
                case 8:
                    mask |= FlopBoard.HighCard8;
                    break;
                default:
                    mask |= FlopBoard.HighCard72;
                    break;
            }
            // A null second card adds no second-card flag. Otherwise ranks 8 to 13 map to their
            // own flags, and every other rank, 14 included, maps to SecondCard72.
            switch (board.FlopSecondCard)
            {
                case null:
                    break;
                default:
                    switch (board.FlopSecondCard.Rank)
                    {
                        case 13:
                            mask |= FlopBoard.SecondCardK;
                            break;
                        case 12:
                            mask |= FlopBoard.SecondCardQ;
                            break;
                        case 11:
                            mask |= FlopBoard.SecondCardJ;
                            break;
                        case 10:
                            mask |= FlopBoard.SecondCardT;
                            break;
                        case 9:
                            mask |= FlopBoard.SecondCard9;
                            break;
                        case 8:
                            mask |= FlopBoard.SecondCard8;
                            break;
                        default:
                            mask |= FlopBoard.SecondCard72;
                            break;
                    }
                    break;
            }

            switch (board.FlopThirdCard)
            {
                case null:
                    break;
                default:
                    // Only ranks 8 to 12 have their own third-card flags; any other rank, whether
                    // below 8 or above 12, goes to ThirdCard72.
                    switch (board.FlopThirdCard.Rank)
                    {
                        case 8:
                            mask |= FlopBoard.ThirdCard8;
                            break;
                        case 9:
                            mask |= FlopBoard.ThirdCard9;
                            break;
                        case 10:
                            mask |= FlopBoard.ThirdCardT;
                            break;
                        case 11:
                            mask |= FlopBoard.ThirdCardJ;
                            break;
                        case 12:
                            mask |= FlopBoard.ThirdCardQ;
                            break;
                        default:
                            mask |= FlopBoard.ThirdCard72;
                            break;
                    }

                    break;
            }

            // Trips take priority: when IsFlopXXX holds, the paired check is skipped, so
            // ThreeOnBoard never appears with either paired flag.
            if (board.IsFlopXXX)
            {
                mask |= FlopBoard.ThreeOnBoard;
            }
            else if (board.IsFlopPaired(out int firstPair, out int secondPair))
            {
                // The two out values are compared directly. For example, firstPair 5 and
                // secondPair 9 give BoardPairedBelowThirdCard, while equal values or a larger
                // firstPair give BoardPairedAboveThirdCard.
                if (firstPair < secondPair)
                {
                    mask |= FlopBoard.BoardPairedBelowThirdCard;
                }
                else
                {
                    mask |= FlopBoard.BoardPairedAboveThirdCard;
                }
            }

            // The if/else chain adds exactly one suit flag on every non-empty flop. IsFlop3f is
            // tested first, so a board meeting both tests gets only AllThreeCardsOfOneSuit.
            if (board.IsFlop3f)
            {
                mask |= FlopBoard.AllThreeCardsOfOneSuit;
            }
            else if (board.IsFlop2f)
            {
                mask |= FlopBoard.ExactlyTwoCardsOfOneSuit;
            }
            else
            {
                mask |= FlopBoard.AllThreeCardsOfDifferrentSuit;
            }

            int gap1 = board.GapFlop1;
            int gap2 = board.GapFlop2;

            // When both gaps are zero the method returns here, so none of the five connectivity
            // flags below is set.
            if (gap1 == 0 && gap2 == 0)
            {
                return mask;
            }

            // The checks below are not exclusive, so one gap pair can set several flags. Gaps 1
            // and 2 set CardsAreInARow1Gap, AnyTwoCardsAreConnected and TwoCardsAreGapped. Gaps 1
            // and 1 set AllThreeCardsInARow and AnyTwoCardsAreConnected, and gaps 2 and 2 set
            // CardsAreInARow2Gap and TwoCardsAreGapped.
            if (gap1 == 1 && gap2 == 1)
            {
                mask |= FlopBoard.AllThreeCardsInARow;
            }

            if (gap1 == 1 && gap2 == 2 || gap1 == 2 && gap2 == 1)
            {
                mask |= FlopBoard.CardsAreInARow1Gap;
            }

            // Gaps of 1 and 3 in either order, or 2 and 2, reach this flag. A pair such as 1 and 4
            // sets only AnyTwoCardsAreConnected.
            if (gap1 == 1 && gap2 == 3 || gap1 == 3 && gap2 == 1 || gap1 == 2 && gap2 == 2)
            {
                mask |= FlopBoard.CardsAreInARow2Gap;
            }

            if (gap1 == 1 || gap2 == 1)
            {
                mask |= FlopBoard.AnyTwoCardsAreConnected;
            }

            if (gap1 == 2 || gap2 == 2)
            {
                mask |= FlopBoard.TwoCardsAreGapped;
            }

            return mask;
        }


        /// <summary>
        /// Builds the turn mask from the four-card pattern, turn card rank, overcard test, high and
        /// second card ranks, suit pattern and connectivity. Like the flop version, it returns 0
        /// when the turn is empty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static TurnBoard GetTurnMask(Board board)
        {
            TurnBoard mask = new TurnBoard();

            if (board.IsEmptyOnStreet(Streets.Turn))
            {
                return 0;
            }

            mask = new TurnBoard();

            // At most one pattern flag is set. The tests run in the order xxyz, xxyy, xxxy, xxxx
            // and stop at the first that holds, and a board matching none gets no pattern flag.
            if (board.IsTurnXXYZ)
            {
                mask |= TurnBoard.xxyz;
            }
            else if (board.IsTurnXXYY)
            {
                mask |= TurnBoard.xxyy;
            }
            else if (board.IsTurnXXXY)
            {
                mask |= TurnBoard.xxxy;
            }
            else if (board.IsTurnXXXX)
            {
                mask |= TurnBoard.xxxx;
            }

            // Ranks 8 to 14 each have a turn card flag, and anything lower goes to TurnCard72. The
            // order of the cases does not change which flag is chosen.
            switch (board.TurnCard.Rank)
            {
                case 12:
                    mask |= TurnBoard.TurnCardQ;
                    break;
                case 11:
                    mask |= TurnBoard.TurnCardJ;
                    break;
                case 10:
                    mask |= TurnBoard.TurnCardT;
                    break;
                case 9:
                    mask |= TurnBoard.TurnCard9;
                    break;
                case 8:
                    mask |= TurnBoard.TurnCard8;
                    break;
                case 14:
                    mask |= TurnBoard.TurnCardA;
                    break;
                case 13:
                    mask |= TurnBoard.TurnCardK;
                    break;
                default:
                    mask |= TurnBoard.TurnCard72;
                    break;
            }

            // This flag is independent of the rank flags, so it can combine with any of them.
            if (board.IsTurnOverCard)
            {
                mask |= TurnBoard.TurnIsAnOverCard;
            }

            switch (board.TurnHighCard.Rank)
            {
                case 14:
                    mask |= TurnBoard.HighCardA;
                    break;
                case 13:
                    mask |= TurnBoard.HighCardK;
                    break;
                case 12:
                    mask |= TurnBoard.HighCardQ;
                    break;
                case 11:
                    mask |= TurnBoard.HighCardJ;
                    break;
                case 10:
                    mask |= TurnBoard.HighCardT;
                    break;
                case 9:
                    mask |= TurnBoard.HighCard9;
                    break;
                case 8:
                    mask |= TurnBoard.HighCard8;
                    break;
                default:
                    mask |= TurnBoard.HighCard72;
                    break;
            }

            // The second card is read only when it is not null. Ranks 8 to 13 get their own flags,
            // and all others, 14 included, get SecondCard72.
            if (board.TurnSecondCard != null)
            {
                switch (board.TurnSecondCard.Rank)
                {
                    case 11:
                        mask |= TurnBoard.SecondCardJ;
                        break;
                    case 10:
                        mask |= TurnBoard.SecondCardT;
                        break;
                    case 9:
                        mask |= TurnBoard.SecondCard9;
                        break;
                    case 8:
                        mask |= TurnBoard.SecondCard8;
                        break;
                    case 13:
                        mask |= TurnBoard.SecondCardK;
                        break;
                    case 12:
                        mask |= TurnBoard.SecondCardQ;
                        break;
                    default:
                        mask |= TurnBoard.SecondCard72;
                        break;
                }
            }

            // At most one suit flag is set, and if none of the three tests passes, none is added.
            // TurnIsTheThirdCardOfSuit needs both a two-suited flop and a three-suited turn board.
            if (board.IsTurnBoard4f)
            {
                mask |= TurnBoard.AllFourCardsOfOneSuit;
            }
            else if (board.IsFlop2f && board.IsTurnBoard3f)
            {
                mask |= TurnBoard.TurnIsTheThirdCardOfSuit;
            }
            else if (board.IsTurnBoardRainbow)
            {
                mask |= TurnBoard.FourDifferentSuitOnBoard;
            }

            if (board.IsTurnBoard4s)
            {
                mask |= TurnBoard.AllFourCardsInRow;
            }

            // Because && binds tighter than ||, the flag is set in two cases. One is a smallest
            // nonzero gap of 1 or 2. The other is every card being 14, 5, 4, 3 or 2 with distinct
            // ranks after 14 is mapped to 1. For example, ranks 14, 5, 3 and 2 map to 1, 5, 3 and
            // 2, which are distinct, so the flag is set whatever MinNonZeroGapTurn is.
            if (board.MinNonZeroGapTurn != 0 && board.MinNonZeroGapTurn <= 2
                || board.TurnBoardCards.All(x => (x.Rank == 14 || x.Rank == 5 || x.Rank == 4 || x.Rank == 3 || x.Rank == 2))
                   && board.TurnBoardCards.Select(x => x.Rank == 14 ? 1 : x.Rank).ToList().IsDistinct())
            {
                mask |= TurnBoard.AtLeast2CardsWith1Gap;
            }

            // AllFourCardsInRow and AllFourCardsInRowWithGap are tested separately, so both are
            // set when Board reports both conditions.
            if (board.IsTurnBoardInARowWith1Gap)
            {
                mask |= TurnBoard.AllFourCardsInRowWithGap;
            }

            return mask;
        }

        /// <summary>
        /// Builds the river mask from the five-card pattern, overcard test, river card, high and
        /// second card ranks, flush counts and straight shapes. It returns 0 for an empty river.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static RiverBoard GetRiverMask(Board board)
        {
            RiverBoard mask = new RiverBoard();

            if (board.IsEmptyOnStreet(Streets.River))
            {
                return 0;
            }

            mask = new RiverBoard();

            // As on the turn, the first matching pattern wins, and a board matching none of the
            // four gets no pattern flag.
            if (board.IsRiverXXYYZ)
            {
                mask |= RiverBoard.xxyyz;
            }
            else if (board.IsRiverXXXYZ)
            {
                mask |= RiverBoard.xxxyz;
            }
            else if (board.IsRiverXXXYY)
            {
                mask |= RiverBoard.xxxyy;
            }
            else if (board.IsRiverXXXXY)
            {
                mask |= RiverBoard.xxxxy;
            }

            if (board.IsRiverOvercard)
            {
                mask |= RiverBoard.RiverIsOvercard;
            }

            // The river card and the high card each get exactly one flag: ranks 8 to 14 have their
            // own, and lower ranks go to the 72 flag.
            switch (board.RiverCard.Rank)
            {
                case 14:
                    mask |= RiverBoard.RiverCardA;
                    break;
                case 13:
                    mask |= RiverBoard.RiverCardK;
                    break;
                case 12:
                    mask |= RiverBoard.RiverCardQ;
                    break;
                case 11:
                    mask |= RiverBoard.RiverCardJ;
                    break;
                case 10:
                    mask |= RiverBoard.RiverCardT;
                    break;
                case 9:
                    mask |= RiverBoard.RiverCard9;
                    break;
                case 8:
                    mask |= RiverBoard.RiverCard8;
                    break;
                default:
                    mask |= RiverBoard.RiverCard72;
                    break;
            }

            switch (board.RiverHighCard.Rank)
            {
                case 14:
                    mask |= RiverBoard.HighCardA;
                    break;
                case 13:
                    mask |= RiverBoard.HighCardK;
                    break;
                case 12:
                    mask |= RiverBoard.HighCardQ;
                    break;
                case 11:
                    mask |= RiverBoard.HighCardJ;
                    break;
                case 10:
                    mask |= RiverBoard.HighCardT;
                    break;
                case 9:
                    mask |= RiverBoard.HighCard9;
                    break;
                case 8:
                    mask |= RiverBoard.HighCard8;
                    break;
                default:
                    mask |= RiverBoard.HighCard72;
                    break;
            }

            // Unlike on the flop and turn, the second card is read without a null test, so this
            // method relies on RiverSecondCard being set whenever the river is not empty. Ranks
            // above 13 go to SecondCard72.
            switch (board.RiverSecondCard.Rank)
            {
                case 13:
                    mask |= RiverBoard.SecondCardK;
                    break;
                case 12:
                    mask |= RiverBoard.SecondCardQ;
                    break;
                case 11:
                    mask |= RiverBoard.SecondCardJ;
                    break;
                case 10:
                    mask |= RiverBoard.SecondCardT;
                    break;
                case 9:
                    mask |= RiverBoard.SecondCard9;
                    break;
                case 8:
                    mask |= RiverBoard.SecondCard8;
                    break;
                default:
                    mask |= RiverBoard.SecondCard72;
                    break;
            }

            // The five-flush and four-flush tests are separate ifs, so both flags are set if Board
            // reports both.
            if (board.IsRiverBoard5f)
            {
                mask |= RiverBoard.FiveFlushCardOnBoard;
            }

            if (board.IsRiverBoard4f)
            {
                mask |= RiverBoard.FourFlushCardsOnBoard;
            }

            // Three conditions must all hold. The flop or turn must be two-suited, the four-card
            // board must not be three-suited, and the five-card board must be three-suited.
            if (board.IsFlop2f || board.IsTurn2f)
            {
                if (!board.IsTurnBoard3f && board.IsRiverBoard3f)
                {
                    mask |= RiverBoard.ThirdCardToFlush;
                }
            }

            // The three straight-shape flags come from independent ifs and can appear together.
            if (board.IsRiver5s)
            {
                mask |= RiverBoard.StraightOnBoard;
            }

            if (board.IsRiverBoardInARowWith1Gap)
            {
                mask |= RiverBoard.FourCardInRowWith1Gap;
            }

            if (board.IsRiverBoard4s)
            {
                mask |= RiverBoard.FourCardsInARow;
            }

            return mask;
        }
    }
}
