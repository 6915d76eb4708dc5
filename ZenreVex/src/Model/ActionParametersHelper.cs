/*
 * Turns a dictionary of ActionParameters values into typed filter fields. Build reads flag keys
 * through GetBool into nullable bools and reads pairs of Left/Right keys through GetRange into
 * Range objects. It then returns the helper, so it can be chained onto the constructor. Until
 * Build runs, every field holds its default, null or false. A null field means the dictionary gave
 * no value for that parameter. The five PossibleBetAmount ranges are the exception: they are built
 * straight from a Left key and are never null after Build.
 */
using System.Collections.Generic;
using ZenreVex.Common;
using System.Runtime.CompilerServices;

namespace ZenreVex.Model
{
    /// <summary>
    /// Shares its Pars dictionary with the base class. The fields below are snapshots taken by
    /// Build, so later changes to the dictionary show up only after Build runs again.
    /// </summary>
    public class ActionParametersHelper: EnumParametersHelper<ActionParameters>
    {
        /// <summary>
        /// Each flag is null when its key is absent and true when the stored value is within 1e-06
        /// of 1. Any other value gives false, so 0, 0.5 and 2 all read as false.
        /// </summary>
        public bool? IsFirstNonFoldActionOnStreet;
        public bool? IsLastNonFoldActionOnStreet;
        public bool? IsInPositionToEveryone;
        public bool? IsFirstPlayersActionOnStreet;
        public bool? IsLastPlayersActionOnStreet;
        public bool? IsHeroByNickname;
        public bool? OnlyAllin;
        public bool? ExcludeAllin;
        public bool? IsReg;
        public bool? IsFish;
        public bool? IsFishOrAtLeast2RegsLeft;
        public bool? IsRaisePossible;
        public bool? IsHeroLeftInHand;
        public bool? IsNotHeroByNickname;
        public bool? IsCallAllinPossible;
        public bool? IsCallNotAllinPossible;
        public bool? IsRaiseNotAllinPossible;
        public bool? IsOutOfPositionToEveryone;
        public bool? IsFirstRaiseOnStreet;
        public bool? IsInPositionPostflopToAllVpiped;
        public bool? IsOutOfPositionPostflopToAllVpiped;
        public bool? IsFirstRaiseOnStreetPossible;
        public bool? PostedStraddle;
        public bool? NotPostedStraddle;
        public bool? IsLimp;
        public bool? IsNotLimp;
        public bool? HadLimpOpp;
        /// <summary>
        /// A plain bool rather than a nullable one: it records only whether a reg/fish key was
        /// present at all, and it stays false until Build.
        /// </summary>
        public bool ContainsRegFishPars;

        /// <summary>
        /// Ranges built by GetRange are null when neither the Left nor the Right key exists. A
        /// missing side defaults to 0 below or positive infinity above. For example, only
        /// AmountInBBRight = 3 gives Range(0, 3), and only AmountInBBLeft = 2 gives Range(2,
        /// +infinity).
        /// </summary>
        public Range AmountInBBRange;
        public Range AmountToPotRange;
        public Range AmountToInitialPotRange;
        public Range AmountInMRange;
        public Range AmountToPrevActionRange;
        public Range PotBeforeActionRange;

        public Range StacksizeToInitPotRange;
        public Range StacksizeInBBRange;
        public Range StacksizeInMRange;
        public Range EffStacksizeInBBRange;
        public Range EffStacksizeInMRange;
        public Range EffStacksizeToInitPotRange;
        public Range EffStacksizeToPrevActionRange;
        public Range EffStacksizeToPotRange;
        public Range EffStacksizeAmongVpipedInBBRange;
        public Range EffStacksizeAmongVpipedInMRange;

        public Range PossibleCallRangeInBBRange;
        public Range PossibleRaiseRangeInBBRange;
        /// <summary>
        /// Filled from the Left key only, with an upper bound of positive infinity. With no key it
        /// becomes Range(0, +infinity) rather than null.
        /// </summary>
        public Range PossibleBetAmountInBBRange;

        public Range PossibleCallRangeInMRange;
        public Range PossibleRaiseRangeInMRange;
        public Range PossibleBetAmountInMRange;

        public Range PossibleCallRangeToPotRange;
        public Range PossibleRaiseRangeToPotRange;
        public Range PossibleBetAmountToPotRange;

        public Range PossibleCallRangeToInitialPotRange;
        /// <summary>
        /// Build fills this from the PossibleRaiseRangeToInitialPotLeft and
        /// PossibleRaiseRangeToInitialPotRight keys.
        /// </summary>
        public Range RangePossibleRaiseRangeToInitialPot;
        public Range PossibleBetAmountToInitialPotRange;

        public Range PossibleCallRangeToPrevActionRange;
        public Range PossibleRaiseRangeToPrevActionRange;
        public Range PossibleBetAmountToPrevActionRange;

        public Range BetSizeToEffStackRange;
        public Range PossibleCallRangeToEffStacksizeRange;
        public Range PossibleRaiseRangeToEffStacksizeRange;

        /// <summary>
        /// Built from the PlayersLeftInHandLeft and PlayersLeftInHandRight keys under the same
        /// GetRange rules as the other ranges.
        /// </summary>
        public Range PlayersLeftInHandRange;

        /// <summary>
        /// Stores the given dictionary reference through the base constructor without reading it,
        /// so the fields stay unset until Build.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionParametersHelper(Dictionary<ActionParameters, double> pars) : base(pars) { }

        /// <summary>
        /// Each assignment reads only Pars and never another field, so the order of the steps does
        /// not change the result and can be rearranged. Calling Build again overwrites every field
        /// from the dictionary's current contents.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionParametersHelper Build()
        {
            EffStacksizeToInitPotRange = GetRange(ActionParameters.EffStacksizeToInitPotLeft, ActionParameters.EffStacksizeToInitPotRight);
            EffStacksizeToPrevActionRange = GetRange(ActionParameters.EffStacksizeToPrevActionLeft, ActionParameters.EffStacksizeToPrevActionRight);
            IsFirstNonFoldActionOnStreet = GetBool(ActionParameters.IsFirstNonFoldActionOnStreet);
            IsLastNonFoldActionOnStreet = GetBool(ActionParameters.IsLastNonFoldActionOnStreet);
            IsInPositionToEveryone = GetBool(ActionParameters.IsInPositionToEveryone);
            IsFirstPlayersActionOnStreet = GetBool(ActionParameters.IsFirstPlayersActionOnStreet);
            IsLastPlayersActionOnStreet = GetBool(ActionParameters.IsLastPlayersActionOnStreet);
            IsHeroByNickname = GetBool(ActionParameters.IsHeroByNickname);
            OnlyAllin = GetBool(ActionParameters.OnlyAllin);
            ExcludeAllin = GetBool(ActionParameters.ExcludeAllin);
            EffStacksizeToPotRange = GetRange(ActionParameters.EffStacksizeToPotLeft, ActionParameters.EffStacksizeToPotRight);
            EffStacksizeAmongVpipedInBBRange = GetRange(ActionParameters.EffStacksizeAmongVpipedInBBLeft, ActionParameters.EffStacksizeAmongVpipedInBBRight);
            EffStacksizeAmongVpipedInMRange = GetRange(ActionParameters.EffStacksizeAmongVpipedInMLeft, ActionParameters.EffStacksizeAmongVpipedInMRight);
            PossibleCallRangeInBBRange = GetRange(ActionParameters.PossibleCallRangeInBBLeft, ActionParameters.PossibleCallRangeInBBRight);
            PossibleRaiseRangeInBBRange = GetRange(ActionParameters.PossibleRaiseRangeInBBLeft, ActionParameters.PossibleRaiseRangeInBBRight);
            AmountToPotRange = GetRange(ActionParameters.AmountToPotLeft, ActionParameters.AmountToPotRight);
            AmountToInitialPotRange = GetRange(ActionParameters.AmountToInitialPotLeft, ActionParameters.AmountToInitialPotRight);
            AmountInMRange = GetRange(ActionParameters.AmountInMLeft, ActionParameters.AmountInMRight);
            AmountToPrevActionRange = GetRange(ActionParameters.AmountToPrevActionLeft, ActionParameters.AmountToPrevActionRight);
            PotBeforeActionRange = GetRange(ActionParameters.PotBeforeActionLeft, ActionParameters.PotBeforeActionRight);
            StacksizeToInitPotRange = GetRange(ActionParameters.StacksizeToInitPotLeft, ActionParameters.StacksizeToInitPotRight);
            StacksizeInBBRange = GetRange(ActionParameters.StacksizeInBBLeft, ActionParameters.StacksizeInBBRight);
            StacksizeInMRange = GetRange(ActionParameters.StacksizeInMLeft, ActionParameters.StacksizeInMRight);
            EffStacksizeInBBRange = GetRange(ActionParameters.EffStacksizeInBBLeft, ActionParameters.EffStacksizeInBBRight);
            EffStacksizeInMRange = GetRange(ActionParameters.EffStacksizeInMLeft, ActionParameters.EffStacksizeInMRight);
            IsReg = GetBool(ActionParameters.IsReg);
            PlayersLeftInHandRange = GetRange(ActionParameters.PlayersLeftInHandLeft, ActionParameters.PlayersLeftInHandRight);
            PossibleCallRangeToPotRange = GetRange(ActionParameters.PossibleCallRangeToPotLeft, ActionParameters.PossibleCallRangeToPotRight);
            PossibleRaiseRangeToPotRange = GetRange(ActionParameters.PossibleRaiseRangeToPotLeft, ActionParameters.PossibleRaiseRangeToPotRight);
            // Only the Left key is read. A stored 0.5 gives Range(0.5, +infinity), and no key
            // gives Range(0, +infinity), so unlike the GetRange fields this one is never null
            // after Build.
            PossibleBetAmountToPotRange = new Range(GetDouble(ActionParameters.PossibleBetAmountToPotLeft) ?? 0, double.PositiveInfinity); ;
            PossibleCallRangeToInitialPotRange = GetRange(ActionParameters.PossibleCallRangeToInitialPotLeft, ActionParameters.PossibleCallRangeToInitialPotRight);
            RangePossibleRaiseRangeToInitialPot = GetRange(ActionParameters.PossibleRaiseRangeToInitialPotLeft, ActionParameters.PossibleRaiseRangeToInitialPotRight);
            PossibleBetAmountToInitialPotRange = new Range(GetDouble(ActionParameters.PossibleBetAmountToInitialPotLeft) ?? 0, double.PositiveInfinity);
            PossibleCallRangeToPrevActionRange = GetRange(ActionParameters.PossibleCallRangeToPrevActionLeft, ActionParameters.PossibleCallRangeToPrevActionRight);
            PossibleRaiseRangeToPrevActionRange = GetRange(ActionParameters.PossibleRaiseRangeToPrevActionLeft, ActionParameters.PossibleRaiseRangeToPrevActionRight);
            PossibleBetAmountToPrevActionRange = new Range(GetDouble(ActionParameters.PossibleBetAmountToPrevActionLeft) ?? 0, double.PositiveInfinity);
            BetSizeToEffStackRange = GetRange(ActionParameters.BetSizeToEffStackLeft, ActionParameters.BetSizeToEffStackRight);
            PossibleCallRangeToEffStacksizeRange = GetRange(ActionParameters.PossibleCallRangeToEffStacksizeLeft, ActionParameters.PossibleCallRangeToEffStacksizeRight);
            PossibleRaiseRangeToEffStacksizeRange = GetRange(ActionParameters.PossibleRaiseRangeToEffStacksizeLeft, ActionParameters.PossibleRaiseRangeToEffStacksizeRight);
            // The do/while(false) body runs exactly once; it only groups these assignments and
            // does not change control flow.
            do
            {
                PossibleBetAmountInBBRange = new Range(GetDouble(ActionParameters.PossibleBetAmountInBBLeft) ?? 0, double.PositiveInfinity);
                PossibleCallRangeInMRange = GetRange(ActionParameters.PossibleCallRangeInMLeft, ActionParameters.PossibleCallRangeInMRight);
                PossibleRaiseRangeInMRange = GetRange(ActionParameters.PossibleRaiseRangeInMLeft, ActionParameters.PossibleRaiseRangeInMRight);
                PossibleBetAmountInMRange = new Range(GetDouble(ActionParameters.PossibleBetAmountInMLeft) ?? 0, double.PositiveInfinity);
            } while (false);
            // These flags follow the same GetBool rule. A key that is present with a value other
            // than 1 yields false rather than null, so a filter can require the condition to be
            // explicitly false.
            IsFish = GetBool(ActionParameters.IsFish);
            IsFishOrAtLeast2RegsLeft = GetBool(ActionParameters.IsFishOrAtLeast2RegsLeft);
            IsRaisePossible = GetBool(ActionParameters.IsRaisePossible);
            IsHeroLeftInHand = GetBool(ActionParameters.IsHeroLeftInHand);
            IsNotHeroByNickname = GetBool(ActionParameters.IsNotHeroByNickname);
            IsCallAllinPossible = GetBool(ActionParameters.IsCallAllinPossible);
            IsCallNotAllinPossible = GetBool(ActionParameters.IsCallNotAllinPossible);
            IsRaiseNotAllinPossible = GetBool(ActionParameters.IsRaiseNotAllinPossible);
            IsOutOfPositionToEveryone = GetBool(ActionParameters.IsOutOfPositionToEveryone);
            IsFirstRaiseOnStreet = GetBool(ActionParameters.IsFirstRaiseOnStreet);
            IsInPositionPostflopToAllVpiped = GetBool(ActionParameters.IsInPositionPostflopToAllVpiped);
            IsOutOfPositionPostflopToAllVpiped = GetBool(ActionParameters.IsOutOfPositionPostflopToAllVpiped);
            IsFirstRaiseOnStreetPossible = GetBool(ActionParameters.IsFirstRaiseOnStreetPossible);
            PostedStraddle = GetBool(ActionParameters.PostedStraddle);
            NotPostedStraddle = GetBool(ActionParameters.NotPostedStraddle);
            IsLimp = GetBool(ActionParameters.IsLimp);
            IsNotLimp = GetBool(ActionParameters.IsNotLimp);
            HadLimpOpp = GetBool(ActionParameters.HadLimpOpp);
            // Tests key presence, not value. A stored IsReg of 0 makes IsReg false but still sets
            // this to true.
            ContainsRegFishPars = Pars.ContainsKey(ActionParameters.IsReg) ||
                                  Pars.ContainsKey(ActionParameters.IsFish) ||
                                  Pars.ContainsKey(ActionParameters.IsFishOrAtLeast2RegsLeft);
            // The same GetRange rules apply: with neither AmountInBBLeft nor AmountInBBRight
            // present, this stays null.
            AmountInBBRange = GetRange(ActionParameters.AmountInBBLeft, ActionParameters.AmountInBBRight);
            return this;
        }
    }
}
