/*
 * Holds the conditions that decide when a popup HUD element is shown: stack and blind ranges, seat
 * positions, player-type and straddle flags, street switches, filter id lists, rooms and game
 * type. Each field is stored through protobuf-net and tagged Initial or Dynamic, and reflection
 * over those tags builds a two-section text description. A field is left out of that description
 * when it equals the shared Default instance. ReplaceOptions merges another instance's non-default
 * values into this one and then clears opposing flags. IsDefault, CanHitOnHandStart,
 * CanMissOnStartButHitOnAction and HasDynamicOpitons check fixed groups of fields by hand rather
 * than through the attributes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model.Interfaces;
using ZenreVex.Poker;
using ZenreVex.Properties;
using KellermanSoftware.CompareNetObjects;
using ProtoBuf;
using DynamicAttribute = ZenreVex.Common.DynamicAttribute;

namespace ZenreVex.Model
{
    using PopupHudEditor = Properties.PopupHudEditor;

    /// <summary>
    /// The ProtoMember numbers identify each field in serialized data, so an existing number must
    /// not be changed or reused. A new field needs a number not already taken. The Initial or
    /// Dynamic tag decides which description section lists the field, and DescriptionIgnore keeps
    /// it out of both.
    /// </summary>
    [ProtoContract]
    public class DisplayOptions : IHasDisplayFilters, IHasFiltersToImport
    {
        [Initial]
        [ProtoMember(1)]
        public Range InitialPlayersRange;

        [Initial]
        [ProtoMember(2)] 
        public Range BBRange;

        [Initial]
        [ProtoMember(3)]
        public Range InitialStacksizeInMRange;

        [Initial]
        [ProtoMember(4)]
        public Range EffInitialStacksizeInMRange;

        [Initial]
        [ProtoMember(5)]
        public Range InitialStacksizeInBBRange;

        [Initial]
        [ProtoMember(6)]
        public Range EffInitialStacksizeInBBRange;

        [Initial]
        [ProtoMember(7)]
        public Range HandsRange;

        [Initial]
        [ProtoMember(10, IsRequired = true)] 
        public Positions Position;

        [Initial]
        [ProtoMember(11, IsRequired = true)]
        public Positions HerosPosition;

        [Initial]
        [ProtoMember(12)]
        public bool IsInPositionToHero;

        [Initial]
        [ProtoMember(13)]
        public bool IsOutOfPositionToHero;

        [Initial]
        [ProtoMember(14)]
        public bool IsReg;

        [Initial]
        [ProtoMember(15)]
        public bool IsFish;

        [Dynamic]
        [ProtoMember(17, IsRequired = true)]
        [DescriptionIgnore]
        public bool ShowOnPreflop;

        [Dynamic]
        [ProtoMember(18, IsRequired = true)]
        [DescriptionIgnore]
        public bool ShowOnFlop;

        [Dynamic]
        [ProtoMember(19, IsRequired = true)]
        [DescriptionIgnore]
        public bool ShowOnTurn;

        [Dynamic]
        [ProtoMember(20, IsRequired = true)]
        [DescriptionIgnore]
        public bool ShowOnRiver;

        [Initial]
        [ProtoMember(21)]
        public Range HerosInitialStacksizeInBBRange;

        [Initial]
        [ProtoMember(22)]
        public Range HerosInitialStacksizeInMRange;

        [Initial]
        [ProtoMember(23)]
        public bool IsInPositionToHeroPreflop;

        [Initial]
        [ProtoMember(24)]
        public bool IsOutOfPositionToHeroPreflop;

        [Dynamic]
        [ProtoMember(26)]
        public Range PlayersLeftRange;

        [Initial]
        [ProtoMember(27)]
        public bool IsZoom;

        [Initial]
        [ProtoMember(28)]
        public bool IsPacific;

        [Initial]
        [ProtoMember(29)]
        public Range Ante;

        [Initial]
        [ProtoMember(30)]
        public Range EffInitialStackVsHeroInBB;

        [Initial]
        [ProtoMember(31)]
        public Range EffInitialStackVsHeroInM;

        [Initial]
        [ProtoMember(32)]
        public Range Chipsum;

        [Initial]
        [ProtoMember(33)]
        public bool IsNotPacific;

        [Dynamic]
        [ProtoMember(34)]
        public bool HideWhenPlayerFolded;

        [DescriptionIgnore]
        [ProtoMember(35)]
        public bool IsIncludingFiltersOR;

        [DescriptionIgnore]
        [ProtoMember(36, IsRequired = true)]
        public bool IsExcludingFiltersOR;

        /// <summary>
        /// Filter ids whose hits make the popup show. IsIncludingFiltersOR chooses between
        /// requiring one hit or all hits, and only the wording of FiltersToHitDescription shows
        /// that choice here.
        /// </summary>
        [Dynamic]
        [ProtoMember(16)]
        public List<int> FiltersToHit;

        [Dynamic]
        [ProtoMember(25)]
        public List<int> ExcludingFilters;

        [Dynamic]
        [ProtoMember(38)]
        public bool IsPlayerDidOpenRaise;

        [Dynamic]
        [ProtoMember(39)]
        public bool IsPlayerDid3bet;

        [Dynamic]
        [ProtoMember(40)]
        public bool IsPlayerDidCall3bet;

        [Dynamic]
        [ProtoMember(41)]
        public bool IsPlayerDidCallOpenRaise;

        [Dynamic]
        [ProtoMember(42)]
        public bool IsHuOnFlop;

        [Initial]
        [ProtoMember(43)]
        public bool IsIgnored;

        [Dynamic]
        [ProtoMember(44)]
        public Range EffStackOnFirstActionRange;

        [Dynamic]
        [ProtoMember(45)]
        public Range EffStackOnFirstActionAmongVpipedRange;

        [DescriptionIgnore]
        [ProtoMember(47, IsRequired = true)]
        public bool IsEffStackOnFirstActionInBB;

        [DescriptionIgnore]
        [ProtoMember(48, IsRequired = true)]
        public bool IsEffStackOnFirstActionAmongVpipedInBB;

        /// <summary>
        /// A Range, so the constructor starts it at zero to infinity. It is described through
        /// OpportunitiesDescription instead of the generic range text.
        /// </summary>
        [Initial]
        [ProtoMember(49)]
        public Range Opportunities;

        /// <summary>
        /// Zero means no opportunity filter is set: GetFiltersToImport yields nothing for it, and
        /// the description adds a name only for a valid id.
        /// </summary>
        [Initial]
        [DescriptionIgnore]
        [ProtoMember(50)]
        public int OpportuniesFilterId;

        [Initial]
        [ProtoMember(52)]
        public Range EffInitialStackAmongNextPlayersInBB;
        
        [Initial]
        [ProtoMember(53)]
        public Range EffInitialStackAmongNextPlayersInM;

        [Initial]
        [DescriptionIgnore]
        [ProtoMember(54)]
        public bool IsOpportunityFilterIdSetManually;

        /// <summary>
        /// Neither room list carries Initial or Dynamic, so the reflective description never lists
        /// them. IsDefault counts the options as default only while both lists are null, so an
        /// empty list is not treated the same as null there.
        /// </summary>
        [ProtoMember(55)]
        public List<Rooms> IncludingRooms;

        [ProtoMember(56)]
        public List<Rooms> ExcludingRooms;

        [Initial]
        [ProtoMember(57)]
        public bool PlayerPostedStraddle;

        [Initial]
        [ProtoMember(58)]
        public bool HeroPostedStraddle;

        [Initial]
        [ProtoMember(59)]
        public bool HandHasStraddle;
        
        [Initial]
        [ProtoMember(60)]
        public bool PlayerNotPostedStraddle;

        [Initial]
        [ProtoMember(61)]
        public bool HeroNotPostedStraddle;
        
        [Initial]
        [ProtoMember(62)]
        public bool HandHasNotStraddle;

        /// <summary>
        /// Null means any game. IsDefault requires null, and PokerGameDescription returns null for
        /// it.
        /// </summary>
        [Initial]
        [ProtoMember(63)]
        public PokerGames? PokerGame;


        /// <summary>
        /// This is a shared mutable instance that the default checks compare against; changing its
        /// fields changes what counts as default everywhere.
        /// </summary>
        public static DisplayOptions Default = new DisplayOptions();

        /// <summary>
        /// The reflective loop first sets every public Range field to zero to infinity. The two
        /// player-count ranges are then set to 2..10 after it, and they must stay after the loop or
        /// it would overwrite them. Default is built by this same constructor, so these starting
        /// values are what IsDefaultValue treats as unset.
        /// </summary>
        public DisplayOptions()
        {
            foreach (var field in GetType().GetFields().Where(x => x.FieldType == typeof(Range)))
                field.SetValue(this, Range.ZeroToInf);
            InitialPlayersRange = new Range(2, 10);
            PlayersLeftRange = new Range(2, 10);
            Position = HerosPosition = PositionExtensions.AllPositions;
            ShowOnPreflop = ShowOnFlop = ShowOnTurn = ShowOnRiver = true;
            FiltersToHit = new List<int>();
            ExcludingFilters = new List<int>();
        }

        #region Strings
         
        /// <summary>
        /// GetFieldDescription finds this property by the name of the Position field plus
        /// "Description", so renaming either side breaks the link and drops back to the generic
        /// text.
        /// </summary>
        public string PositionDescription 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get 
            {
                return ZenreVex.Properties.PopupHudEditor.PlayerPosition + ": " + (Position == Positions.None ? "NONE" : Position.ToStringRepresentation());
            }
        }

        public string HerosPositionDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return PopupHudEditor.HerosPosition + ": " + (HerosPosition == Positions.None ? "NONE" : HerosPosition.ToStringRepresentation());
            }
        }

        public string IsIgnoredDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get 
            {
                return PopupHudEditor.DoNotShow;
            }
        }

        public string OpportunitiesDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The filter name is appended only when the id was set manually; with a valid id
                // chosen automatically, just a trailing space is added.
                return Opportunities.GetDescription(Properties.Poker.Opportunities + (OpportuniesFilterId.IsValidEntityId<Filter>() ? " " + (IsOpportunityFilterIdSetManually ? OpportuniesFilterId.GetFilter().Name : "") : "" ), 2); 
            }
        }

        /// <summary>
        /// NotNull drops ids whose filter cannot be resolved, so a deleted filter simply disappears
        /// from the list. Each remaining name goes on its own indented line.
        /// </summary>
        public string FiltersToHitDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "\n" + PopupHudEditor.ShowWhenPlayerHits + " " + (IsIncludingFiltersOR ? Properties.Common.AtLeastOne : Properties.Common.All) + " " + PopupHudEditor.OfTheFollowingFilters + "\n" +
                       FiltersToHit.GetFilters().NotNull().AggregateToStr(x => ConfigFilterDescription.I.Indent + x.Name, "\n");   
            }
        }

        public string ExcludingFiltersDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "\n" + PopupHudEditor.DontShowWhenPlayerHits + " " + (IsExcludingFiltersOR ? Properties.Common.AtLeastOne : Properties.Common.All) + " " + PopupHudEditor.OfTheFollowingFilters + "\n" +
                       ExcludingFilters.GetFilters().NotNull().AggregateToStr(x => ConfigFilterDescription.I.Indent + x.Name, "\n");
            }
        }

        /// <summary>
        /// GetFieldDescription casts this result to string, so a null from an unset game yields a
        /// null stroke. IsDefaultValue normally keeps an unset game from being described at all.
        /// </summary>
        public string PokerGameDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (PokerGame == null)
                    return null;

                switch (PokerGame.Value)
                {
                    case PokerGames.Omaha:
                        return Properties.Poker.Omaha;

                    // Every game other than Omaha is described as Holdem.
                    default:
                        return Properties.Poker.Holdem;
                }
            }
        }

        public string RoomsDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A room list covering every room is treated as no restriction. The including list
                // wins over the excluding one, and only the first three rooms are named, with
                // "..." marking more.
                if (IncludingRooms?.Count > 0 && IncludingRooms.Count != RoomsHelper.RoomsCount)
                    return $"{ Properties.Poker.Rooms }: {IncludingRooms.Take(3).AggregateToStr(x => x.FullName(), ", ")}{ (IncludingRooms.Count > 3 ? "..." : "" ) }";

                if (ExcludingRooms?.Count > 0 && ExcludingRooms.Count != RoomsHelper.RoomsCount)
                    return $"{ Properties.Common.Not } { Properties.Poker.Rooms }: {ExcludingRooms.Take(3).AggregateToStr(x => x.FullName(), ", ")}{ (ExcludingRooms.Count > 3 ? "..." : "")}";

                return null;
            }
        }

        #endregion

        /// <summary>
        /// True when no condition narrows where the popup shows. Street flags and PlayersLeftRange
        /// are compared against Default, most ranges must be zero to infinity, and both positions
        /// must include every seat.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsDefault()
        {
            // Only the fields listed here are checked. The OR mode flags, the BB/M unit flags and
            // OpportuniesFilterId are not among them, so changing only those still leaves the
            // options reported as default.
            return !IsPlayerDid3bet && !IsPlayerDidCall3bet && !IsPlayerDidCallOpenRaise && !IsPlayerDidOpenRaise && !IsReg && !IsFish 
                && !IsZoom && !HideWhenPlayerFolded && !HandHasStraddle && !HeroPostedStraddle && !PlayerPostedStraddle && !PlayerNotPostedStraddle
                && !HeroNotPostedStraddle && !HandHasNotStraddle
                && ShowOnFlop == Default.ShowOnFlop && ShowOnPreflop == Default.ShowOnPreflop 
                && ShowOnTurn == Default.ShowOnTurn && ShowOnRiver == Default.ShowOnRiver && Ante.IsZeroToInf && BBRange.IsZeroToInf
                && Chipsum.IsZeroToInf && InitialStacksizeInBBRange.IsZeroToInf && InitialStacksizeInMRange.IsZeroToInf && EffInitialStacksizeInBBRange.IsZeroToInf 
                && EffInitialStacksizeInMRange.IsZeroToInf && EffInitialStackVsHeroInBB.IsZeroToInf && EffInitialStackVsHeroInM.IsZeroToInf &&
                EffInitialStackAmongNextPlayersInBB.IsZeroToInf && EffInitialStackAmongNextPlayersInM.IsZeroToInf && 
                HandsRange.IsZeroToInf && HerosInitialStacksizeInBBRange.IsZeroToInf && HerosInitialStacksizeInMRange.IsZeroToInf
                && Opportunities.IsZeroToInf && Equals(PlayersLeftRange, Default.PlayersLeftRange)
                && HerosPosition == (Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB)
                && Position == (Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB)
                && IncludingRooms == null && ExcludingRooms == null &&
                ExcludingFilters.Count == 0 && FiltersToHit.Count == 0 && InitialPlayersRange.Equals(Default.InitialPlayersRange) && EffStackOnFirstActionRange.IsZeroToInf && EffStackOnFirstActionAmongVpipedRange.IsZeroToInf
                && !PokerGame.HasValue && !IsFish && !IsHuOnFlop && !IsIgnored && !IsInPositionToHero && !IsInPositionToHeroPreflop && !IsNotPacific && !IsPacific
                && !IsOutOfPositionToHero && !IsOutOfPositionToHeroPreflop;
        }

        /// <summary>
        /// Merges the incoming options into this instance and returns this instance. The incoming
        /// object is changed as well, because its opposing straddle flags are cleared first. The
        /// order of steps matters: the copy comes first, and only then are this instance's opposing
        /// flags cleared based on what the incoming options set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DisplayOptions ReplaceOptions(DisplayOptions options)
        {
            // These flags are cleared on the incoming options before copying, so a "not" flag set
            // together with its positive counterpart is not copied over as well.
            if (options.HandHasStraddle)
                options.HandHasNotStraddle = false;

            if (options.PlayerPostedStraddle)
                options.PlayerNotPostedStraddle = false;

            if (options.HeroPostedStraddle)
                options.HeroNotPostedStraddle = false;


            // Only non-default values are copied, so the mutually exclusive pairs below must be
            // reset by hand; otherwise a flag set earlier on this instance would survive next to
            // its opposite from the incoming options.
            options.CopyNonDefaultValuesTo(this);

            // Example: this instance has IsReg true and the incoming options have IsFish true. The
            // copy sets IsFish, then this line clears IsReg, leaving only IsFish set.
            if (options.IsFish)
                IsReg = false;
            if (options.IsReg)
                IsFish = false;

            if (options.IsInPositionToHero)
                IsOutOfPositionToHero = false;

            if (options.IsOutOfPositionToHero)
                IsInPositionToHero = false;

            if (options.IsPacific)
                IsNotPacific = false;
            if (options.IsNotPacific)
                IsPacific = false;

            if (options.IsInPositionToHeroPreflop)
                IsOutOfPositionToHeroPreflop = false;

            if (options.IsOutOfPositionToHeroPreflop)
                IsInPositionToHeroPreflop = false;

            // Room lists are copied into new lists so this instance does not share the incoming
            // options' list.
            if (options.ExcludingRooms != null && options.ExcludingRooms.Count > 0)
                ExcludingRooms = options.ExcludingRooms.ToList();

            // This repeats the clearing above for this instance, since the copy alone leaves this
            // instance's old opposite flag set.
            if (options.HandHasStraddle)
                HandHasNotStraddle = false;

            if (options.PlayerPostedStraddle)
                PlayerNotPostedStraddle = false;

            if (options.HeroPostedStraddle)
                HeroNotPostedStraddle = false;

            if (options.HandHasNotStraddle)
                HandHasStraddle = false;

            if (options.PlayerNotPostedStraddle)
                PlayerPostedStraddle = false;

            if (options.HeroNotPostedStraddle)
            {
                HeroPostedStraddle = false;
            }

            // The four preflop action flags are treated as mutually exclusive: setting any one of
            // them in the incoming options clears the other three here.
            if (options.IsPlayerDidOpenRaise)
            {
                IsPlayerDid3bet = false;
                IsPlayerDidCall3bet = false;
                IsPlayerDidCallOpenRaise = false;
            }
            // If the incoming options set both OpenRaise and 3bet, the block above clears 3bet and
            // this block then clears OpenRaise. As a result, neither stays set on this instance.
            if (options.IsPlayerDid3bet)
            {
                IsPlayerDidCall3bet = false;
                IsPlayerDidCallOpenRaise = false;
                IsPlayerDidOpenRaise = false;
            }
            if (options.IsPlayerDidCall3bet)
            {
                IsPlayerDid3bet = false;
                IsPlayerDidCallOpenRaise = false;
                IsPlayerDidOpenRaise = false;
            }
            if (options.IsPlayerDidCallOpenRaise)
            {
                IsPlayerDid3bet = false;
                IsPlayerDidOpenRaise = false;
                IsPlayerDidCall3bet = false;
            }

            // A null or empty incoming list leaves this instance's IncludingRooms as it was, so a
            // merge can add a room restriction but cannot remove one.
            if (options.IncludingRooms != null && options.IncludingRooms.Count > 0)
                IncludingRooms = options.IncludingRooms.ToList();

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ToShowOnStreet(Streets street)
        {
            // Any street value other than the four handled here returns false.
            switch (street)
            {
                case Streets.Preflop:
                    return ShowOnPreflop;
                case Streets.Flop:
                    return ShowOnFlop;
                case Streets.Turn:
                    return ShowOnTurn;
                case Streets.River:
                    return ShowOnRiver;
            }

            return false;
        }
        
        /// <summary>
        /// True when the popup may not match at hand start but could match later through
        /// preflop-absent display, filters, actions, first-action stacks, or players left.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanMissOnStartButHitOnAction()
        {
            if (!ShowOnPreflop)
                return true;
            if (FiltersToHit.Count > 0 || IsPlayerDid3bet || IsPlayerDidCall3bet || IsPlayerDidCallOpenRaise || IsPlayerDidOpenRaise || IsHuOnFlop)
                return true;
            if (!EffStackOnFirstActionRange.IsZeroToInf || !EffStackOnFirstActionAmongVpipedRange.IsZeroToInf) 
                return true;
            // The test is against the fixed 2..10 range rather than against Default. Narrowing
            // players left, for example to 2..3, therefore makes this method return true.
            if (!PlayersLeftRange.IsFrom2To10)
                return true;

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasDynamicOpitons()
        {
            // Checks every Dynamic-tagged field by hand, comparing each with its constructor
            // value. A new Dynamic field is not counted here unless a check for it is added.
            if (FiltersToHit.Count > 0 || ExcludingFilters.Count > 0)
                return true;
            else if (!EffStackOnFirstActionRange.IsZeroToInf)
                return true;
            else if (IsPlayerDid3bet || IsPlayerDidCall3bet || IsPlayerDidCallOpenRaise || IsPlayerDidOpenRaise || IsHuOnFlop || HideWhenPlayerFolded)
                return true;
            else if (!ShowOnPreflop || !ShowOnFlop || !ShowOnTurn || !ShowOnRiver || !PlayersLeftRange.IsFrom2To10)
                return true;
            else if (!EffStackOnFirstActionAmongVpipedRange.IsZeroToInf)
                return true;
            return false;
        }

        /// <summary>
        /// ExcludingFilters and EffStackOnFirstActionRange do not block a hit at hand start here,
        /// unlike in CanMissOnStartButHitOnAction.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanHitOnHandStart()
        {
            // This method is not simply the opposite of CanMissOnStartButHitOnAction. With
            // PlayersLeftRange narrowed to 2..3 and everything else at its constructor value, both
            // methods return true.
            if (!ShowOnPreflop)
                return false;
            if (FiltersToHit.Count != 0 || IsPlayerDid3bet || IsPlayerDidCall3bet || IsPlayerDidCallOpenRaise || IsPlayerDidOpenRaise || IsHuOnFlop)
                return false;
            if (!EffStackOnFirstActionAmongVpipedRange.IsZeroToInf)
                return false;
            
            return true;
        }

        /// <summary>
        /// The OR/AND mode flags are excluded, so two options that differ only in how filters are
        /// combined compare equal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool EqualsByReflection(DisplayOptions anotherOptions)
        {
            // Excluding static members keeps the shared Default instance out of the comparison.
            // Every other public member must match deeply, including list contents and room lists.
            return new CompareLogic(new ComparisonConfig
            {
                CompareStaticProperties = false,
                CompareStaticFields = false,
                MembersToIgnore = new List<string>
                {
                    nameof(IsIncludingFiltersOR), nameof(IsExcludingFiltersOR)
                }
            }).Compare(this, anotherOptions).AreEqual;
        }

        public bool ShowOnAllStreets
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ShowOnPreflop && ShowOnFlop && ShowOnTurn && ShowOnRiver;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextBlock GetDescriptionView()
        {
            // Built from the lazily yielded inlines, so all reflection and resource lookups happen
            // during this call.
            TextBlock tb = new TextBlock();

            // Each inline is followed by a line break unless it already is one, so the section
            // separator from GetDescriptionInlines does not produce a double break.
            GetDescriptionInlines().ForEach(x =>
            {
                tb.Inlines.Add(x);
                if (!(x is LineBreak))
                    tb.Inlines.Add(new LineBreak());
            });

            // Drops the trailing break added after the last inline. This assumes at least one
            // inline; with none, LastInline is null.
            tb.Inlines.Remove(tb.Inlines.LastInline);

            return tb;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<Inline> GetDescriptionInlines()
        {
            var df = ConfigFilterDescription.I;

            bool hasLineBreaks = false;
            // The property list is read once and passed to both sections, so each field lookup
            // does not repeat the reflection.
            var customDescriptions = GetCustomDescriptions().ToList();


            // The header is emitted lazily so the Initial section is omitted entirely when every
            // initial field is still at its default.
            foreach (var initialDescriptionStroke in GetInitialDescriptionStrokes(customDescriptions))
            {
                if (!hasLineBreaks)
                {
                    yield return new Run(Properties.Common.Initial.ToUpper()).WithFontOptions(df.Header1);
                    hasLineBreaks = true;
                }

                yield return new Run(initialDescriptionStroke).WithFontOptions(df.DisplayOptionsFont);
            }

            // This break separates the two sections and appears only when the Initial header was
            // written. GetDescriptionView does not follow it with a second break.
            if (hasLineBreaks)
                yield return new LineBreak();

            // The Dynamic section is skipped only when both the street choice and every dynamic
            // field are at their defaults.
            if (ShowOnAllStreets && !GetDynamicDecriptionStrokes(customDescriptions).Any())
                yield break;

            yield return new Run(Properties.Common.Dynamic.ToUpper()).WithFontOptions(df.Header1);

            // The street flags are DescriptionIgnore, so this single line is the only place they
            // appear in the description.
            if (!ShowOnAllStreets)
                yield return new Run(GetStreetsOptionsDecstiption()).WithFontOptions(df.DisplayOptionsFont);
            
            foreach (var dynamicDecriptionStroke in GetDynamicDecriptionStrokes(customDescriptions))
                yield return new Run(dynamicDecriptionStroke).WithFontOptions(df.DisplayOptionsFont);
        }


        /// <summary>
        /// This returns null when all streets are shown. Otherwise it lists the chosen streets with
        /// the trailing comma cut, for example "Show on Preflop, Flop".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetStreetsOptionsDecstiption()
        {
            var ret = string.Empty;

            if (ShowOnAllStreets)
                return null;

            ret = PopupHudEditor.ShowOn;

            if (ShowOnPreflop)
                ret += " Preflop,";
            if (ShowOnFlop)
                ret += " Flop,";
            if (ShowOnTurn)
                ret += " Turn,";
            if (ShowOnRiver)
                ret += " River,";

            return ret.CutLastChar();

        }


        /// <summary>
        /// Keeps only the Initial fields that differ from Default and turns each one into one line
        /// of text. A custom description that returns null still produces an entry here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<string> GetInitialDescriptionStrokes(List<PropertyInfo> customDescriptions)
        {
            return GetInitialFields().Where(x =>
            {
                return !this.IsDefaultValue(x);
            }).Select(fieldInfo => GetFieldDescription(fieldInfo, customDescriptions));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<string> GetDynamicDecriptionStrokes(List<PropertyInfo> customDescriptions)
        {
            return GetDynamicFields().Where(x =>
            {
                return !this.IsDefaultValue(x);
            }).Select(fieldInfo => GetFieldDescription(fieldInfo, customDescriptions));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsDefaultValue(FieldInfo field)
        {
            // Lists are compared by count only. For example, FiltersToHit {5} against Default's
            // empty list gives 1 against 0, which is not default. A null list is not an IList, so
            // it falls through to Equals, and null against Default's null counts as default.
            var current = field.GetValue(this);

            if (current is IList)
            {
                var defaultValue = field.GetValue(Default);
                if (defaultValue != null)
                    return ((IList)defaultValue).Count == ((IList)current).Count;

                return ((IList)current).Count == 0;
            }

            // Ranges and enums are compared with object.Equals against Default's value. An
            // untouched range therefore counts as default only as far as Range's own equality
            // treats it as equal to Default's.
            return Equals(current, field.GetValue(Default));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetFieldDescription(FieldInfo fieldInfo, List<PropertyInfo> customDescriptions)
        {
            // A property named after the field plus "Description" overrides the generic text, so
            // adding such a property changes how that field is described without touching this
            // method.
            var customDecription = customDescriptions.FirstOrDefault(x => x.Name == fieldInfo.Name + "Description");

            if (customDecription != null)
                return (string)customDecription.GetValue(this);

            // The field name and the PopupHudEditor resource type go to the helper along with the
            // range value. The range wording therefore depends on that resource class having
            // entries that fit the field name.
            if (fieldInfo.FieldType == typeof(Range))
                return AutoDescriptionHelper.GetRangeDescription((Range)fieldInfo.GetValue(this), fieldInfo.Name, typeof(PopupHudEditor));
            // A bool field needs a same-named string property on PopupHudEditor; a false value
            // gets the Not prefix, while a true value gets none because null concatenates as
            // empty.
            if (fieldInfo.FieldType == typeof(bool))
                return ((bool)fieldInfo.GetValue(this) == false ? ZenreVex.Properties.Common.Not : null) + (string)(typeof(PopupHudEditor).GetProperty(fieldInfo.Name).GetValue(null, null));

            // Any non-DescriptionIgnore Initial or Dynamic field that is not a Range or bool must
            // have a custom Description property, or describing it throws here.
            throw new InvalidOperationException($"No description for field in display options \"{fieldInfo.Name}\"");
        }


        /// <summary>
        /// Reads the attributes of DisplayOptions itself rather than of the runtime type, so fields
        /// declared on a subclass are never described.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<FieldInfo> GetInitialFields()
        {
            return typeof(DisplayOptions).GetFieldsWithAttribute<InitialAttribute>().Where(x => !x.HasCustomAttribute<DescriptionIgnoreAttribute>());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<FieldInfo> GetDynamicFields()
        {
            return typeof(DisplayOptions).GetFieldsWithAttribute<DynamicAttribute>().Where(x => !x.HasCustomAttribute<DescriptionIgnoreAttribute>());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<PropertyInfo> GetAllProperties()
        {
            return typeof(DisplayOptions).GetProperties().ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<PropertyInfo> GetCustomDescriptions() 
        {
            // Returns every public property whose name ends in "Description", including ones such
            // as RoomsDescription that match no field name. Those simply never match in
            // GetFieldDescription.
            return typeof(DisplayOptions).GetProperties().Where(x => x.Name.EndsWith("Description"));
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<int> GetDisplayFiltersIds()
        {
            // Union removes duplicate ids, so an id present in both lists is yielded once.
            var enumerate = FiltersToHit.Union(ExcludingFilters);
            foreach (var filtersToHit in enumerate)
                yield return filtersToHit;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemdsIds)
        {
            // Yields at most one id: the opportunity filter, and only when it is non-zero. The ids
            // in FiltersToHit and ExcludingFilters are not yielded here.
            if (OpportuniesFilterId != 0)
                yield return OpportuniesFilterId;
        }
    }
}
