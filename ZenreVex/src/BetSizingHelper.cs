/*
 * Tests whether an action in a hand matches a bet-sizing option by comparing the action type, the
 * hand stage, an amount and an effective stack size against the option's ranges, and by checking
 * the option's all-in flags. ActionHitCase needs the exact action type and measures the action's
 * actual amount. ActionHitOpp accepts any analogous type and checks whether the amounts the action
 * could have taken overlap the option's amount range. For call and fold options, both methods
 * measure the preceding non-fold action, because a call or fold is judged by the bet it answers.
 * The unit flags pick how amounts are scaled, and each helper takes the first flag set in its own
 * order.
 */
using System;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex
{
	public static class BetSizingHelper
	{
		/// <summary>
		///     Returns true if action is matched by betsizeOption
		/// </summary>
		public static bool ActionHitCase(ActionInHand actionInHand, BetSizingOption bsOption, PlayerInHand playerInHand)
		{
			// A call or fold option needs a bet to answer, so with no previous non-fold action it
			// never matches; the amount, stack size and all-in state are then read from that
			// earlier action.
			if (bsOption.ActionType == ZenreVex.Poker.ActionTypes.Call || bsOption.ActionType == ZenreVex.Poker.ActionTypes.Fold)
			{
				if (actionInHand.PreviousNonFoldAction == null)
				{
					return false;
				}
				if (actionInHand.Type != bsOption.ActionType || ZenreVex.Poker.StreetsExtensions.ToHandStage(actionInHand.Street) != bsOption.HandStage)
				{
					return false;
				}
				if (!bsOption.AmountRange.Contains(getAmount(actionInHand.PreviousNonFoldAction, bsOption), 0.001))
				{
					return false;
				}
				// The stack-size tolerance in this branch is 1E-05, while the bet/raise branch
				// uses 0.001.
				if (!bsOption.StacksizeToXRange.Contains(getStacksize(actionInHand.PreviousNonFoldAction, bsOption), 1E-05))
				{
					return false;
				}
				if (bsOption.IsAllin && !actionInHand.PreviousNonFoldAction.IsAlmostAllin)
				{
					return false;
				}
				if (bsOption.NotAllin && actionInHand.PreviousNonFoldAction.IsAlmostAllin)
				{
					return false;
				}
				return true;
			}
			if (actionInHand.Type != bsOption.ActionType || ZenreVex.Poker.StreetsExtensions.ToHandStage(actionInHand.Street) != bsOption.HandStage)
			{
				return false;
			}
			if (!bsOption.AmountRange.Contains(getAmount(actionInHand, bsOption), 0.001))
			{
				return false;
			}
			if (!bsOption.StacksizeToXRange.Contains(getStacksize(actionInHand, bsOption), 0.001))
			{
				return false;
			}
			if (bsOption.IsAllin && !actionInHand.IsAlmostAllin)
			{
				return false;
			}
			// Passes unless NotAllin is set and the action is almost all-in.
			if (!bsOption.NotAllin || !actionInHand.IsAlmostAllin)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		///     True if action is analog to betsize (means action is result of betsize interpretation), and matched by it
		/// </summary>
		public static bool ActionHitOpp(ActionInHand actionInHand, BetSizingOption bsOption, PlayerInHand playerInHand, Hand hand)
		{
			if (bsOption.ActionType == ZenreVex.Poker.ActionTypes.Call || bsOption.ActionType == ZenreVex.Poker.ActionTypes.Fold)
			{
				if (actionInHand.PreviousNonFoldAction == null)
				{
					return false;
				}
				if (!actionInHand.Type.IsAnalogueTo(bsOption.ActionType))
				{
					return false;
				}
				if (ZenreVex.Poker.StreetsExtensions.ToHandStage(actionInHand.Street) != bsOption.HandStage)
				{
					return false;
				}
				if (!bsOption.AmountRange.Contains(getAmount(actionInHand.PreviousNonFoldAction, bsOption), 0.001))
				{
					return false;
				}
				if (!bsOption.StacksizeToXRange.Contains(getStacksize(actionInHand.PreviousNonFoldAction, bsOption), 1E-05))
				{
					return false;
				}
				if (bsOption.IsAllin && !actionInHand.PreviousNonFoldAction.IsAlmostAllin)
				{
					return false;
				}
				if (!bsOption.NotAllin || !actionInHand.PreviousNonFoldAction.IsAlmostAllin)
				{
					return true;
				}
				return false;
			}
			// Uses IsAnalogueTo instead of equality, so an action counts when its type is
			// analogous to the option's type.
			if (!actionInHand.Type.IsAnalogueTo(bsOption.ActionType) || ZenreVex.Poker.StreetsExtensions.ToHandStage(actionInHand.Street) != bsOption.HandStage)
			{
				return false;
			}
			// Bet and raise options are not matched on the actual amount: the whole legal amount
			// range for that action type, converted to the option's unit, only has to overlap the
			// option's range. The all-in flags are not checked on this path.
			if (!GetPossibleAmountRange(actionInHand, bsOption, hand).Intersect(bsOption.AmountRange, 0.001))
			{
				return false;
			}
			if (!bsOption.StacksizeToXRange.Contains(getStacksize(actionInHand, bsOption), 0.001))
			{
				return false;
			}
			// A raise option also needs a raise to have been possible at this point in the hand.
			if (bsOption.ActionType == ZenreVex.Poker.ActionTypes.Raise)
			{
				return actionInHand.IsRaisePossible;
			}
			return true;
		}

		/// <summary>
		/// Returns the effective stack in the option's unit, checking ToPot, InBB, InM and
		/// ToPrevAction in that order; for example, a ToPot option with a stack of 300 and a pot of
		/// 100 gives 3. Throws when no unit flag is set.
		/// </summary>
		private static double getStacksize(ActionInHand a, BetSizingOption c)
		{
			if (c.ToPot)
			{
				return a.EffStacksize / a.EffPotBeforeAction;
			}
			if (c.InBB)
			{
				return a.EffStacksizeInBB;
			}
			if (c.InM)
			{
				return a.EffStacksizeInM;
			}
			if (c.ToPrevAction)
			{
				return a.EffStacksizeToPrevAction;
			}
			throw new ArgumentException("wrong stacksize type");
		}

		/// <summary>
		/// Same flag order as getStacksize, returning the matching precomputed amount on the
		/// action; throws when no unit flag is set.
		/// </summary>
		private static double getAmount(ActionInHand a, BetSizingOption c)
		{
			if (c.ToPot)
			{
				return a.AmountToPot;
			}
			if (c.InBB)
			{
				return a.AmountEffInBB;
			}
			if (c.InM)
			{
				return a.AmountEffInM;
			}
			if (c.ToPrevAction)
			{
				return a.AmountToPrevAction;
			}
			throw new ArgumentException("wrong amount type");
		}

		/// <summary>
		/// Builds the legal amount range in chips, then scales it by the option's unit, checking
		/// InBB, InM, ToPot and ToPrevAction in that order. For example, a call of 20 with BBAmount
		/// 10 gives the single-point range [2, 2] in big blinds.
		/// </summary>
		public static Common.Range GetPossibleAmountRange(ActionInHand actionInHand, BetSizingOption bs, Hand hand)
		{
			Common.Range range = null;
			if (bs.ActionType == ZenreVex.Poker.ActionTypes.Bet)
			{
				// Works on a clone, so Divide is applied to a copy rather than the action's stored
				// range.
				range = actionInHand.PossibleBetAmountRange.Clone();
			}
			else if (bs.ActionType == ZenreVex.Poker.ActionTypes.Raise)
			{
				range = actionInHand.PossibleRaiseAmountRange.Clone();
			}
			else if (bs.ActionType == ZenreVex.Poker.ActionTypes.Call)
			{
				// Call and fold have only one possible amount, so the range collapses to
				// AmountToCall at both ends.
				range = new Common.Range(actionInHand.AmountToCall, actionInHand.AmountToCall);
			}
			else
			{
				if (bs.ActionType != ZenreVex.Poker.ActionTypes.Fold)
				{
					throw new InvalidOperationException("in GetPossibleAmountRamge can't be bs.ActionType == Check");
				}
				range = new Common.Range(actionInHand.AmountToCall, actionInHand.AmountToCall);
			}
			if (bs.InBB)
			{
				return range.Divide(hand.BBAmount);
			}
			if (bs.InM)
			{
				return range.Divide(hand.M);
			}
			if (bs.ToPot)
			{
				return range.Divide(actionInHand.EffPotBeforeAction);
			}
			if (!bs.ToPrevAction)
			{
				throw new NotSupportedException();
			}
			// For ToPrevAction without a previous non-fold action of positive amount, returns a
			// default-constructed Range instead of dividing by zero or a negative amount.
			if (actionInHand.PreviousNonFoldAction == null || !(actionInHand.PreviousNonFoldAction.Amount > 0.0))
			{
				return new Common.Range();
			}
			return range.Divide(actionInHand.PreviousNonFoldAction.Amount);
		}
	}
}
