/*
 * Holds one action condition of a filter and answers whether two such conditions can match the
 * same action. The condition is made of an action type, a side (player or villain), numeric
 * parameters keyed by ActionParameters, a position mask, stat ranges and an optional player id.
 * Protobuf-net stores it, and the Positions property merges the two stored position fields into
 * one value. For the overlap test, PrepareToOverlapCheking must run on both instances before
 * Overlaps compares their parameters. The description methods turn the same state into WPF Run
 * elements for display.
 */
using System;
using System.Collections.Generic;
using ZenreVex.Poker;
using Common;
using System.Windows.Documents;
using ProtoBuf;
using ZenreVex.DataView;
using ZenreVex.Common;
using ZenreVex.Properties;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ZenreVex.Model
{
    /// <summary>
    /// The numbers in the ProtoMember attributes below are protobuf wire tags. Stored data is read
    /// back by those numbers, so renumbering or reusing a tag would misread data saved earlier.
    /// </summary>
    [ProtoContract]
    public class ActionInFilter
    {
        /// <summary>
        /// Every position flag, Straddle included. The Positions getter and setter treat this value
        /// as "no position limit".
        /// </summary>
        private const Positions AnyPositions = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;
        /// <summary>
        /// Every position flag except Straddle. Only the Positions getter uses it, where a stored
        /// PositionsDeprecated equal to this set is read as AnyPositions.
        /// </summary>
        private const Positions AnyPositionsWithoutStraddle = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;
        /// <summary>
        /// Tolerance passed to every range Overlaps call in Overlaps, so bounds that differ by less
        /// than 0.00001 still count as touching.
        /// </summary>
        private const double OverlapAccuracy = 1e-05;

        /// <summary>
        /// A non-null pars dictionary is stored as given, not copied, so later SetPar calls write
        /// into the caller's dictionary. PositionsUpdated stays null, so Positions reads as
        /// AnyPositions from the start.
        /// </summary>
        public ActionInFilter(ActionTypes type, bool isPlayersAction, Dictionary<ActionParameters, double> pars = null)
        {
            Pars = new Dictionary<ActionParameters, double>();
            PositionsDeprecated = AnyPositions;
            StatRanges = new List<FilterStatRange>();

            Type = type;
            IsPlayersAction = isPlayersAction;
            if (pars != null)
            {
                Pars = pars;
            }
        }

        /// <summary>
        /// Creates a villain-side condition (IsPlayersAction false) with the default action type
        /// and no parameters.
        /// </summary>
        public ActionInFilter() : this(default, false) { }

        public static ActionInFilterBuilder Build()
        {
            return new ActionInFilterBuilder();
        }

        [ProtoMember(1)]
        public ActionTypes Type;
        [ProtoMember(2)]
        public Dictionary<ActionParameters, double> Pars;
        [ProtoMember(3)]
        public bool IsPlayersAction;
        /// <summary>
        /// IsRequired makes protobuf-net write this field even when it is 0. The Positions setter
        /// always leaves it at 0.
        /// </summary>
        [ProtoMember(4, IsRequired = true)]
        public Positions PositionsDeprecated;
        [ProtoMember(5)]
        public List<FilterStatRange> StatRanges;
        [ProtoMember(6)]
        public bool IsStatRangesAppliedToLeftVillains;
        [ProtoMember(7)]
        public int PlayerId;
        /// <summary>
        /// Null here means either "any position" or a condition stored before this field existed.
        /// The Positions getter then falls back to PositionsDeprecated.
        /// </summary>
        [ProtoMember(8)]
        public Positions? PositionsUpdated;
        [ProtoIgnore]
        public Positions Positions
        {
            // Example: PositionsUpdated is null and PositionsDeprecated holds the ten non-straddle
            // flags, as older data might. The getter returns AnyPositions, so Straddle is added. A
            // PositionsDeprecated of 0 is also read as AnyPositions.
            get
            {
                if (PositionsUpdated != null)
                {
                    return (Positions)PositionsUpdated;
                }
                else if (PositionsDeprecated == AnyPositionsWithoutStraddle || PositionsDeprecated == 0)
                {
                    return AnyPositions;
                }

                return PositionsDeprecated;
            }
            // Zeroing PositionsDeprecated means the stored mask can only come from
            // PositionsUpdated from now on. Example: setting BTN|SB stores 0 and BTN|SB. Setting
            // AnyPositions stores 0 and null, which the getter turns back into AnyPositions
            // through its zero branch.
            set
            {
                PositionsDeprecated = 0;
                PositionsUpdated = value == AnyPositions
                    ? null
                    : (Positions?)value;
            }
        }
        /// <summary>
        /// Has no storage of its own; it reads and writes the negation of IsPlayersAction.
        /// </summary>
        public bool IsVillainsAction
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return !IsPlayersAction; }
            [MethodImpl(MethodImplOptions.NoInlining)] set { IsPlayersAction = !value; }
        }
        public bool IsRaise
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return Type == ActionTypes.Raise; }
        }
        /// <summary>
        /// Checks only that the keys are present, not their values. A flag saved through
        /// SetPar(par, false) is stored as 0 but still makes this true.
        /// </summary>
        public bool ContainsFishRegPars
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return Pars.ContainsKey(ActionParameters.IsFish) || Pars.ContainsKey(ActionParameters.IsReg) || Pars.ContainsKey(ActionParameters.IsFishOrAtLeast2RegsLeft); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetTitle()
        {
            // Example: a player-side raise gives "Player " followed by the long abbreviation of
            // ActionTypes.Raise.
            return (IsPlayersAction ? "Player " : "Villain ") + Type.ToLongAbbrWithS();
        }

        /// <summary>
        /// Counts as default when nothing narrows the action beyond its type and side.
        /// The position limit is read through the Positions getter, so older stored data that holds
        /// only PositionsDeprecated is taken into account as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsDefault()
        {
            return Pars.Count == 0 && StatRanges.Count == 0 && Positions == AnyPositions && PlayerId == 0;
        }
        /// <summary>
        /// The first Run is the title, in the player or villain font. The detail runs follow, each
        /// with the configured indent added to its text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<Inline> GetDescriptionInlines()
        {
            ConfigFilterDescription D = ConfigFilterDescription.I;
            yield return new System.Windows.Documents.Run(GetTitle()).WithFontOptions(IsPlayersAction ? D.PlayersActionFont : D.VillainsActionFont);
            foreach (Run r in GetDetailsInlines())
            {
                r.Text = D.Indent + r.Text;
                yield return r;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<Run> GetDetailsInlines()
        {
            // Detail lines come in this order: positions, player id, parameters, stat ranges, and
            // then the footnote. Any item that holds its default is left out.
            ConfigFilterDescription D = ConfigFilterDescription.I;
            if (Positions != AnyPositions)
            {
                yield return new System.Windows.Documents.Run(Properties.Poker.Position + ": " + Positions.ToStringRepresentation()).WithFontOptions(D.DetailsFont);
            }

            if (PlayerId != 0)
            {
                yield return new System.Windows.Documents.Run("Player Id = " + PlayerId.ToString()).WithFontOptions(D.DetailsFont);
            }

            // Each inline from the parameter description is cast to Run. An inline of any other
            // type would raise InvalidCastException partway through the enumeration.
            foreach (Inline r in Pars.GetDescription(x => AutoDescriptionHelper.GetDescription(x)))
            {
                yield return (Run)r;
            }

            foreach (var statRange in StatRanges)
            {
                // A stat range whose FilterId is not a valid Filter id is left out of the text. It
                // still counts in StatRanges.Count for the footnote below, for IsDefault and for
                // Overlaps.
                if (statRange.FilterId.IsValidEntityId<Filter>())
                {
                    yield return new System.Windows.Documents.Run(statRange.GetDescription()).WithFontOptions(D.DetailsFont);
                }
            }
            // The footnote appears only when there is at least one stat range. The leading
            // asterisk marks it as a note about those ranges.
            if (StatRanges.Count > 0 && IsStatRangesAppliedToLeftVillains)
            {
                yield return new System.Windows.Documents.Run("*" + Properties.PopupHudEditor.StatRangesAppliedToLeftVillains).WithFontOptions(D.FootnoteFont);
            }
        }

        /// <summary>
        /// Stores the lower and upper big-blind amounts under two separate keys. Both calls return
        /// this, so further calls can be chained.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInFilter SetBetSizing(double left, double right)
        {
            return SetPar(ActionParameters.AmountInBBLeft, left).SetPar(ActionParameters.AmountInBBRight, right);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInFilter SetPar(ActionParameters par, double value)
        {
            Pars.AddOrSet(par, value);
            return this;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInFilter SetPar(ActionParameters par, bool value = true)
        {
            Pars.AddOrSet(par, value ? 1 : 0);
            return this;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemovePar(ActionParameters par)
        {
            Pars.RemoveIfExists(par);
        }

        /// <summary>
        /// A snapshot built from Pars when PrepareToOverlapCheking runs. Later SetPar or RemovePar
        /// calls do not reach it until PrepareToOverlapCheking is called again.
        /// </summary>
        public ActionParametersHelper OverlapHelper
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get;
            [MethodImpl(MethodImplOptions.NoInlining)] private set;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInFilter PrepareToOverlapCheking()
        {
            OverlapHelper = new ActionParametersHelper(Pars).Build();
            return this;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Overlaps(ActionInFilter other)
        {
            // A player condition and a villain condition never overlap.
            if (IsPlayersAction != other.IsPlayersAction)
            {
                return false;
            }

            // The two position masks are compared through the Positions getter, so a mask stored
            // only in PositionsDeprecated is covered too.
            if (!Positions.Overlaps(other.Positions))
            {
                return false;
            }
            // Only a player id set on this instance is checked. A PlayerId of 0 here accepts any
            // player id on other.
            if (PlayerId != 0 && PlayerId != other.PlayerId)
            {
                return false;
            }
            // Different action types skip every check below and reach the final return false.
            if (Type == other.Type)
            {
                // Any stat range on this instance gives false, whatever other holds. Stat ranges
                // are never compared.
                if (StatRanges.Count > 0)
                {
                    return false;
                }
                // No parameters on this side accepts any parameters on other. If only other has
                // none, the result is false.
                if (Pars.Count == 0)
                {
                    return true;
                }
                if (other.Pars.Count == 0)
                {
                    return false;
                }

                // These come from PrepareToOverlapCheking. If either side was not prepared, the
                // member accesses below throw NullReferenceException.
                ActionParametersHelper o = OverlapHelper;
                ActionParametersHelper oo = other.OverlapHelper;

                // The fish and reg group must be present on both sides or on neither.
                if (o.ContainsRegFishPars != oo.ContainsRegFishPars)
                {
                    return false;
                }

                // Example: this holds players left 2..3 and other holds 3..5. The ranges touch at
                // 3 and the check passes. If other held no such range, the result would be false.
                if (o.PlayersLeftInHandRange != null) { if (oo.PlayersLeftInHandRange == null || !o.PlayersLeftInHandRange.Overlaps(oo.PlayersLeftInHandRange, OverlapAccuracy)) { return false; } }
                // Each flag check below follows one pattern. A null flag on this side is skipped.
                // A set flag must equal other's value, and a null on other does not count as
                // equal.
                if (o.IsHeroLeftInHand != null && o.IsHeroLeftInHand != oo.IsHeroLeftInHand) { return false; }
                if (o.IsFirstPlayersActionOnStreet != null && o.IsFirstPlayersActionOnStreet != oo.IsFirstPlayersActionOnStreet) { return false; }
                if (o.IsLastPlayersActionOnStreet != null && o.IsLastPlayersActionOnStreet != oo.IsLastPlayersActionOnStreet) { return false; }
                if (o.IsFirstRaiseOnStreet != null && o.IsFirstRaiseOnStreet != oo.IsFirstRaiseOnStreet) { return false; }
                if (o.IsFirstRaiseOnStreetPossible != null && o.IsFirstRaiseOnStreetPossible != oo.IsFirstRaiseOnStreetPossible) { return false; }
                if (o.IsInPositionPostflopToAllVpiped != null && o.IsInPositionPostflopToAllVpiped != oo.IsInPositionPostflopToAllVpiped) { return false; }
                if (o.IsOutOfPositionPostflopToAllVpiped != null && o.IsOutOfPositionPostflopToAllVpiped != oo.IsOutOfPositionPostflopToAllVpiped) { return false; }
                if (o.IsFirstNonFoldActionOnStreet != null && o.IsFirstNonFoldActionOnStreet != oo.IsFirstNonFoldActionOnStreet) { return false; }
                if (o.IsLastNonFoldActionOnStreet != null && o.IsLastNonFoldActionOnStreet != oo.IsLastNonFoldActionOnStreet) { return false; }
                if (o.IsInPositionToEveryone != null && o.IsInPositionToEveryone != oo.IsInPositionToEveryone) { return false; }
                if (o.IsOutOfPositionToEveryone != null && o.IsOutOfPositionToEveryone != oo.IsOutOfPositionToEveryone) { return false; }
                if (o.IsNotHeroByNickname != null && o.IsNotHeroByNickname != oo.IsNotHeroByNickname) { return false; }
                if (o.IsHeroByNickname != null && o.IsHeroByNickname != oo.IsHeroByNickname) { return false; }
                if (o.IsCallAllinPossible != null && o.IsCallAllinPossible != oo.IsCallAllinPossible) { return false; }
                if (o.IsCallNotAllinPossible != null && o.IsCallNotAllinPossible != oo.IsCallNotAllinPossible) { return false; }
                if (o.IsRaisePossible != null && o.IsRaisePossible != oo.IsRaisePossible) { return false; }
                if (o.IsRaiseNotAllinPossible != null && o.IsRaiseNotAllinPossible != oo.IsRaiseNotAllinPossible) { return false; }
                if (o.PostedStraddle != null && o.PostedStraddle != oo.PostedStraddle) { return false; }
                if (o.NotPostedStraddle != null && o.NotPostedStraddle != oo.NotPostedStraddle) { return false; }
                if (o.IsLimp != null && o.IsLimp != oo.IsLimp) { return false; }
                if (o.IsNotLimp != null && o.IsNotLimp != oo.IsNotLimp) { return false; }
                if (o.HadLimpOpp != null && o.HadLimpOpp != oo.HadLimpOpp) { return false; }
                if (o.IsFish != null && o.IsFish != oo.IsFish) { return false; }
                if (o.IsReg != null && o.IsReg != oo.IsReg) { return false; }
                if (o.IsFishOrAtLeast2RegsLeft != null && o.IsFishOrAtLeast2RegsLeft != oo.IsFishOrAtLeast2RegsLeft) { return false; }
                if (o.ExcludeAllin != null && o.ExcludeAllin != oo.ExcludeAllin) { return false; }
                if (o.OnlyAllin != null && o.OnlyAllin != oo.OnlyAllin) { return false; }

                // The numeric ranges follow the players-left pattern. Example: this bet size 2..4
                // BB against other 3..6 BB overlaps and passes. Against 5..6 BB it gives false.
                if (o.AmountInBBRange != null) { if (oo.AmountInBBRange == null || !o.AmountInBBRange.Overlaps(oo.AmountInBBRange, OverlapAccuracy)) { return false; } }
                if (o.AmountToPotRange != null) { if (oo.AmountToPotRange == null || !o.AmountToPotRange.Overlaps(oo.AmountToPotRange, OverlapAccuracy)) { return false; } }
                if (o.AmountToInitialPotRange != null) { if (oo.AmountToInitialPotRange == null || !o.AmountToInitialPotRange.Overlaps(oo.AmountToInitialPotRange, OverlapAccuracy)) { return false; } }
                if (o.AmountInMRange != null) { if (oo.AmountInMRange == null || !o.AmountInMRange.Overlaps(oo.AmountInMRange, OverlapAccuracy)) { return false; } }
                if (o.AmountToPrevActionRange != null) { if (oo.AmountToPrevActionRange == null || !o.AmountToPrevActionRange.Overlaps(oo.AmountToPrevActionRange, OverlapAccuracy)) { return false; } }
                if (o.PotBeforeActionRange != null) { if (oo.PotBeforeActionRange == null || !o.PotBeforeActionRange.Overlaps(oo.PotBeforeActionRange, OverlapAccuracy)) { return false; } }
                if (o.StacksizeInBBRange != null) { if (oo.StacksizeInBBRange == null || !o.StacksizeInBBRange.Overlaps(oo.StacksizeInBBRange, OverlapAccuracy)) { return false; } }
                if (o.StacksizeInMRange != null) { if (oo.StacksizeInMRange == null || !o.StacksizeInMRange.Overlaps(oo.StacksizeInMRange, OverlapAccuracy)) { return false; } }
                if (o.EffStacksizeInBBRange != null) { if (oo.EffStacksizeInBBRange == null || !o.EffStacksizeInBBRange.Overlaps(oo.EffStacksizeInBBRange, OverlapAccuracy)) { return false; } }
                if (o.EffStacksizeInMRange != null) { if (oo.EffStacksizeInMRange == null || !o.EffStacksizeInMRange.Overlaps(oo.EffStacksizeInMRange, OverlapAccuracy)) { return false; } }
                if (o.StacksizeToInitPotRange != null) { if (oo.StacksizeToInitPotRange == null || !o.StacksizeToInitPotRange.Overlaps(oo.StacksizeToInitPotRange, OverlapAccuracy)) { return false; } }
                if (o.EffStacksizeToInitPotRange != null) { if (oo.EffStacksizeToInitPotRange == null || !o.EffStacksizeToInitPotRange.Overlaps(oo.EffStacksizeToInitPotRange, OverlapAccuracy)) { return false; } }
                if (o.EffStacksizeToPrevActionRange != null) { if (oo.EffStacksizeToPrevActionRange == null || !o.EffStacksizeToPrevActionRange.Overlaps(oo.EffStacksizeToPrevActionRange, OverlapAccuracy)) { return false; } }
                if (o.EffStacksizeToPotRange != null) { if (oo.EffStacksizeToPotRange == null || !o.EffStacksizeToPotRange.Overlaps(oo.EffStacksizeToPotRange, OverlapAccuracy)) { return false; } }
                if (o.EffStacksizeAmongVpipedInBBRange != null) { if (oo.EffStacksizeAmongVpipedInBBRange == null || !o.EffStacksizeAmongVpipedInBBRange.Overlaps(oo.EffStacksizeAmongVpipedInBBRange, OverlapAccuracy)) { return false; } }
                if (o.EffStacksizeAmongVpipedInMRange != null) { if (oo.EffStacksizeAmongVpipedInMRange == null || !o.EffStacksizeAmongVpipedInMRange.Overlaps(oo.EffStacksizeAmongVpipedInMRange, OverlapAccuracy)) { return false; } }
                if (o.PossibleCallRangeInBBRange != null) { if (oo.PossibleCallRangeInBBRange == null || !o.PossibleCallRangeInBBRange.Overlaps(oo.PossibleCallRangeInBBRange, OverlapAccuracy)) { return false; } }
                if (o.PossibleRaiseRangeInBBRange != null) { if (oo.PossibleRaiseRangeInBBRange == null || !o.PossibleRaiseRangeInBBRange.Overlaps(oo.PossibleRaiseRangeInBBRange, OverlapAccuracy)) { return false; } }
                if (o.PossibleBetAmountInBBRange != null) { if (oo.PossibleBetAmountInBBRange == null || !o.PossibleBetAmountInBBRange.Overlaps(oo.PossibleBetAmountInBBRange, OverlapAccuracy)) { return false; } }
                if (o.PossibleCallRangeInMRange != null) { if (oo.PossibleCallRangeInMRange == null || !o.PossibleCallRangeInMRange.Overlaps(oo.PossibleCallRangeInMRange, OverlapAccuracy)) { return false; } }
                if (o.PossibleRaiseRangeInMRange != null) { if (oo.PossibleRaiseRangeInMRange == null || !o.PossibleRaiseRangeInMRange.Overlaps(oo.PossibleRaiseRangeInMRange, OverlapAccuracy)) { return false; } }
                if (o.PossibleBetAmountInMRange != null) { if (oo.PossibleBetAmountInMRange == null || !o.PossibleBetAmountInMRange.Overlaps(oo.PossibleBetAmountInMRange, OverlapAccuracy)) { return false; } }
                if (o.PossibleCallRangeToPotRange != null) { if (oo.PossibleCallRangeToPotRange == null || !o.PossibleCallRangeToPotRange.Overlaps(oo.PossibleCallRangeToPotRange, OverlapAccuracy)) { return false; } }
                if (o.PossibleCallRangeToInitialPotRange != null) { if (oo.PossibleCallRangeToInitialPotRange == null || !o.PossibleCallRangeToInitialPotRange.Overlaps(oo.PossibleCallRangeToInitialPotRange, OverlapAccuracy)) { return false; } }
                if (o.PossibleRaiseRangeToPotRange != null) { if (oo.PossibleRaiseRangeToPotRange == null || !o.PossibleRaiseRangeToPotRange.Overlaps(oo.PossibleRaiseRangeToPotRange, OverlapAccuracy)) { return false; } }
                if (o.RangePossibleRaiseRangeToInitialPot != null) { if (oo.RangePossibleRaiseRangeToInitialPot == null || !o.RangePossibleRaiseRangeToInitialPot.Overlaps(oo.RangePossibleRaiseRangeToInitialPot, OverlapAccuracy)) { return false; } }
                if (o.PossibleBetAmountToPotRange != null) { if (oo.PossibleBetAmountToPotRange == null || !o.PossibleBetAmountToPotRange.Overlaps(oo.PossibleBetAmountToPotRange, OverlapAccuracy)) { return false; } }
                if (o.PossibleBetAmountToInitialPotRange != null) { if (oo.PossibleBetAmountToInitialPotRange == null || !o.PossibleBetAmountToInitialPotRange.Overlaps(oo.PossibleBetAmountToInitialPotRange, OverlapAccuracy)) { return false; } }
                if (o.PossibleCallRangeToPrevActionRange != null) { if (oo.PossibleCallRangeToPrevActionRange == null || !o.PossibleCallRangeToPrevActionRange.Overlaps(oo.PossibleCallRangeToPrevActionRange, OverlapAccuracy)) { return false; } }
                if (o.PossibleRaiseRangeToPrevActionRange != null) { if (oo.PossibleRaiseRangeToPrevActionRange == null || !o.PossibleRaiseRangeToPrevActionRange.Overlaps(oo.PossibleRaiseRangeToPrevActionRange, OverlapAccuracy)) { return false; } }
                if (o.PossibleBetAmountToPrevActionRange != null) { if (oo.PossibleBetAmountToPrevActionRange == null || !o.PossibleBetAmountToPrevActionRange.Overlaps(oo.PossibleBetAmountToPrevActionRange, OverlapAccuracy)) { return false; } }
                if (o.BetSizeToEffStackRange != null) { if (oo.BetSizeToEffStackRange == null || !o.BetSizeToEffStackRange.Overlaps(oo.BetSizeToEffStackRange, OverlapAccuracy)) { return false; } }
                if (o.PossibleCallRangeToEffStacksizeRange != null) { if (oo.PossibleCallRangeToEffStacksizeRange == null || !o.PossibleCallRangeToEffStacksizeRange.Overlaps(oo.PossibleCallRangeToEffStacksizeRange, OverlapAccuracy)) { return false; } }
                if (o.PossibleRaiseRangeToEffStacksizeRange != null) { if (oo.PossibleRaiseRangeToEffStacksizeRange == null || !o.PossibleRaiseRangeToEffStacksizeRange.Overlaps(oo.PossibleRaiseRangeToEffStacksizeRange, OverlapAccuracy)) { return false; } }

                // Every limit on this instance found a matching or overlapping limit on other.
                return true;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Example output is "Player Raise (3)". With no parameters the third argument is null,
            // which string.Format writes as empty, so the text ends with a space.
            return string.Format("{0} {1} {2}", IsPlayersAction ? "Player" : "Villain", Type, Pars.Count > 0 ? "(" + Pars.Count + ")" : null);
        }
    }
}
