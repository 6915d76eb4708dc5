/*
 * Edits the display conditions of a popup. SetModel copies a DisplayOptions instance into range,
 * position, filter, rooms and opportunity sub-view-models and into plain boolean properties, and
 * GetModel copies them back into a given DisplayOptions. Stack limits are kept in the model as a
 * BB variant and an M variant, but here each is edited as one range plus a unit flag. During
 * SetModel, IsSettingModel is set and ModelUpdated is raised partway through; only after that are
 * handlers attached whose sub-view-model edits raise Changed, while the plain boolean properties
 * raise only PropertyChanged. Some setters keep derived flags in step: the street flags drive
 * IsAllStreetsSelected, and the preflop and postflop position flags drive their doesn't-matter
 * flags. GetModel reads sub-view-models that only SetModel creates, so they are null until
 * SetModel has run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.RoomsDialog;
using ZenreVex.Model;
using ZenreVex.Poker;
using Range = ZenreVex.Common.Range;


namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// View model for a popup's display conditions. SetModel loads the options into editable
    /// sub-view-models, Changed reports user edits, and GetModel writes the values back into the
    /// given model and returns that same instance.
    /// </summary>
    public class DisplayOptionsViewModel : ViewModelBase<DisplayOptions>
    {
        #region Notify events

        /// <summary>
        /// Raised once per SetModel call, right after IsSettingModel is cleared. On the first call
        /// OpportunitiesRange, OpportunitiesFilterDialog and RoomsDialog are still null when it
        /// fires, because only SetModel assigns them and they are assigned after this point.
        /// </summary>
        public event Action ModelUpdated;

        /// <summary>
        /// Raised by the handlers at the bottom of the class when a subscribed sub-view-model
        /// raises PropertyChanged or a filter list's Items collection changes. Assigning the plain
        /// boolean properties of this class does not raise it.
        /// </summary>
        public event Action Changed;

        /// <summary>
        /// A public field rather than a property, so changing it raises no notification. It is true
        /// from the start of SetModel until just before ModelUpdated fires, and nothing in this
        /// class reads it.
        /// </summary>
        public bool IsSettingModel;

        #endregion

        /// <summary>
        /// The base constructor receives the model, but every sub-view-model and flag field of this
        /// class is assigned in SetModel, not here.
        /// </summary>
        public DisplayOptionsViewModel(DisplayOptions model) : base(model)
        {
        }

        /// <summary>
        /// Backing field for AllRoomsList. Because it is public and static, a single list is shared
        /// by all instances, and if it is set back to null the next read of AllRoomsList builds a
        /// new list from RoomsHelper.AllRooms.
        /// </summary>
        public static List<Rooms> _allRoomsList;

        /// <summary>
        /// The rooms list is built lazily once and then shared by every instance through a static
        /// field.
        /// </summary>
        public static List<Rooms> AllRoomsList => _allRoomsList ?? (_allRoomsList = RoomsHelper.AllRooms.ToList());

        #region DisplayOptions Model

        #region Ranges

        /// <summary>
        /// Each RangeViewModel field is given a new instance on every SetModel call, and SetModel
        /// attaches OnValueChanged to that new instance.
        /// </summary>
        private RangeViewModel _playersInHandRange;

        private RangeViewModel _bigBlindRange;

        private RangeViewModel _anteRange;

        /// <summary>
        /// Edits InitialStacksizeInBBRange or InitialStacksizeInMRange, whichever SetModel picked
        /// with the M-is-unrestricted test.
        /// </summary>
        private RangeViewModel _stacksizeRange;

        /// <summary>
        /// For each InM/InBB pair, SetModel sets one flag to true and does not assign the other.
        /// GetModel reads only the BB flag and saves to M whenever the BB flag is false.
        /// </summary>
        private bool _isStacksizeInM;

        private bool _isStacksizeInBB;

        /// <summary>
        /// Edits EffInitialStacksizeInBBRange or EffInitialStacksizeInMRange, picked by the same
        /// test.
        /// </summary>
        private RangeViewModel _effStacksizeRange;

        private bool _isInitialEffStacksizeInM;

        private bool _isInitialEffStacksizeInBB;

        /// <summary>
        /// Edits HerosInitialStacksizeInBBRange or HerosInitialStacksizeInMRange, picked by the
        /// same test.
        /// </summary>
        private RangeViewModel _herosStacksizeRange;

        private bool _isHerosStacksizeInBB;

        private bool _isHerosStacksizeInM;

        /// <summary>
        /// Edits EffInitialStackVsHeroInBB or EffInitialStackVsHeroInM.
        /// </summary>
        private RangeViewModel _effStackVsHeroRange;

        /// <summary>
        /// Edits EffInitialStackAmongNextPlayersInBB or EffInitialStackAmongNextPlayersInM.
        /// </summary>
        private RangeViewModel _effStackAmongNextPlayersRange;

        private bool _isEffStackAmongNextPlayersInBB;

        private bool _isEffStackAmongNextPlayersInM;

        private bool _isEffStackVsHeroInBB;

        private bool _isEffStackVsHeroInM;

        /// <summary>
        /// Loaded from and saved to model.HandsRange, with ZeroToInfInstance as its second
        /// constructor argument.
        /// </summary>
        private RangeViewModel _handsRange;

        private bool _considerStacksizeInTheEndOfLastHand;

        #endregion

        #region Positions

        /// <summary>
        /// Built from model.Position and read back through PositionsDialogViewModel.GetModel.
        /// </summary>
        private PositionsDialogViewModel _playersPositions;

        /// <summary>
        /// Built from model.HerosPosition and read back the same way.
        /// </summary>
        private PositionsDialogViewModel _herosPositions;

        #endregion

        #region Filters

        /// <summary>
        /// The including and excluding lists are built as FiltersListViewModel instances from the
        /// model's filter entities. Edits to their Items collections raise Changed, and GetModel
        /// saves only each filter's Id.
        /// </summary>
        ListViewModel<Filter, MultiEntityViewModel<Filter>>
            _includingFilters;

        ListViewModel<Filter, MultiEntityViewModel<Filter>>
            _excludingFilters;

        /// <summary>
        /// Copied unchanged to and from IsIncludingFiltersOR and IsExcludingFiltersOR.
        /// </summary>
        private bool _isIncludingFiltersOr;

        private bool _isExcludingFiltersOr;

        #endregion

        #region Position Postflop

        /// <summary>
        /// The two explicit postflop flags drive _isPositionPostlopDoesntMatter through
        /// ChangePositionPostflopDoesntMatterProperty, and only the explicit flags are saved.
        /// </summary>
        private bool _isInPositionToHeroOnPostflop;

        private bool _isOutOfPositionToHeroOnPostflop;

        private bool _isPositionPostlopDoesntMatter;

        #endregion

        #region Position Preflop

        /// <summary>
        /// Preflop counterparts, saved crosswise: "after hero" maps to the model's in-position flag
        /// and "before hero" to its out-of-position flag.
        /// </summary>
        private bool _isActsOnPreflopBeforeHero;

        private bool _isActsOnPreflopAfterHero;

        /// <summary>
        /// Never read from or written to the model. Its value comes only from the preflop setters
        /// or from direct assignment.
        /// </summary>
        private bool _isActsOnPreflopDoesntMatter;

        #endregion

        #region Streets

        /// <summary>
        /// Street flags. Each setter recomputes _isAllStreetsSelected after notifying.
        /// </summary>
        private bool _showOnPreflop;

        private bool _showOnFlop;

        private bool _showOnTurn;

        private bool _showOnRiver;

        #endregion

        /// <summary>
        /// _isFish, _isReg, _isZoom and _isNotPacific are copied one-to-one between the model and
        /// these fields in both directions.
        /// </summary>
        private bool _isFish;

        private bool _isReg;

        private bool _isZoom;

        private bool _isNotPacific;

        /// <summary>
        /// Edits model.Chipsum.
        /// </summary>
        private RangeViewModel _chipsumRange;

        /// <summary>
        /// Edits model.PlayersLeftRange. SetModel disables right infinity for it and clamps it to
        /// 2..10.
        /// </summary>
        private RangeViewModel _playersLeftInHandRange;

        /// <summary>
        /// Maps to the model's HideWhenPlayerFolded.
        /// </summary>
        private bool _hideIfPlayerFolded;

        /// <summary>
        /// Unlike the five stack ranges above, this range and the Vpiped one are each kept in a
        /// single model range with a separate BB flag.
        /// </summary>
        private RangeViewModel _effStackOnFirstActionRange;

        private bool _isEffStackOnFirstActionInBB;

        private bool _isEffStackOnFirstActionInM;

        private RangeViewModel _effStackOnFirstActionAmongVpipedRange;

        private bool _isEffStackOnFirstActionAmongVpipedInBB;

        private bool _isEffStackOnFirstActionAmongVpipedInM;

        /// <summary>
        /// The four preflop action flags and _isHuOnFlop are copied one-to-one in both directions.
        /// </summary>
        private bool _isPlayerDidOpenRaise;

        private bool _isPlayerDid3bet;

        private bool _isPlayerDidCall3bet;

        private bool _isPlayerDidCallOpenRaise;

        private bool _isHuOnFlop;

        /// <summary>
        /// Derived: it is true only while all four street flags are true.
        /// </summary>
        private bool _isAllStreetsSelected;

        /// <summary>
        /// Loaded after the change handlers are attached, but as a plain flag it raises no Changed
        /// in any case.
        /// </summary>
        private bool _isIgnored;

        /// <summary>
        /// Edits model.Opportunities. It is created after ModelUpdated fires.
        /// </summary>
        private RangeViewModel _opportunitiesRange;

        /// <summary>
        /// Holds at most one selected Filter. SetModel passes null when the stored id cannot be
        /// restored.
        /// </summary>
        private SelectableMultiEntityViewModel<Filter> _opportunitiesFilterDialog;

        /// <summary>
        /// Holds the currently selected rooms, worked out in SetModel from the model's include and
        /// exclude lists.
        /// </summary>
        private RoomsDialogViewModel _roomsDialog;

        /// <summary>
        /// Six straddle flags, three positive and three negative, each copied on its own. Nothing
        /// in this class keeps a flag and its negative counterpart in step.
        /// </summary>
        private bool _playerPostedStraddle;

        private bool _heroPostedStraddle;

        private bool _handHasStraddle;

        private bool _playerNotPostedStraddle;

        private bool _heroNotPostedStraddle;

        private bool _handHasNotStraddle;

        /// <summary>
        /// _isOmaha and _isHoldem are loaded from model.PokerGame and saved back as a single
        /// nullable value.
        /// </summary>
        private bool _isOmaha;

        private bool _isHoldem;

        /// <summary>
        /// Every setter below assigns and notifies without comparing the old and new values, so
        /// assigning the current value still raises PropertyChanged. Property names are passed as
        /// string literals and must match the property for bindings to update.
        /// </summary>
        public RangeViewModel PlayersInHandRange
        {
            get { return _playersInHandRange; }
            set
            {
                _playersInHandRange = value;
                RaisePropertyChanged("PlayersInHandRange");
            }
        }

        public RangeViewModel BigBlindRange
        {
            get { return _bigBlindRange; }
            set
            {
                _bigBlindRange = value;
                RaisePropertyChanged("BigBlindRange");
            }
        }

        public RangeViewModel AnteRange
        {
            get { return _anteRange; }
            set
            {
                _anteRange = value;
                RaisePropertyChanged("AnteRange");
            }
        }

        public RangeViewModel StacksizeRange
        {
            get { return _stacksizeRange; }
            set
            {
                _stacksizeRange = value;
                RaisePropertyChanged("StacksizeRange");
            }
        }
        /// <summary>
        /// GetModel does not read this flag; StacksizeRange is saved as M whenever IsStacksizeInBB
        /// is false.
        /// </summary>
        public bool IsStacksizeInM
        {
            get { return _isStacksizeInM; }
            set
            {
                _isStacksizeInM = value;
                RaisePropertyChanged("IsStacksizeInM");
            }
        }
        /// <summary>
        /// Decides the unit in GetModel: true saves StacksizeRange to InitialStacksizeInBBRange,
        /// false saves it to InitialStacksizeInMRange.
        /// </summary>
        public bool IsStacksizeInBB
        {
            get { return _isStacksizeInBB; }
            set
            {
                _isStacksizeInBB = value;
                RaisePropertyChanged("IsStacksizeInBB");
            }
        }

        public RangeViewModel EffStacksizeRange
        {
            get { return _effStacksizeRange; }
            set
            {
                _effStacksizeRange = value;
                RaisePropertyChanged("EffStacksizeRange");
            }
        }

        public bool IsInitialEffStacksizeInM
        {
            get
            {
                return _isInitialEffStacksizeInM;
            }
            set
            {
                _isInitialEffStacksizeInM = value;
                RaisePropertyChanged("IsInitialEffStacksizeInM");
            }
        }

        /// <summary>
        /// Decides the unit for EffStacksizeRange in GetModel; IsInitialEffStacksizeInM is not read
        /// there.
        /// </summary>
        public bool IsInitialEffStacksizeInBB
        {
            get
            {
                return _isInitialEffStacksizeInBB;
            }
            set
            {
                _isInitialEffStacksizeInBB = value;
                RaisePropertyChanged("IsInitialEffStacksizeInBB");
            }
        }

        public RangeViewModel HerosStacksizeRange
        {
            get { return _herosStacksizeRange; }
            set
            {
                _herosStacksizeRange = value;
                RaisePropertyChanged("HerosStacksizeRange");
            }
        }

        /// <summary>
        /// Decides the unit for HerosStacksizeRange in GetModel; IsHerosStacksizeInM is not read
        /// there.
        /// </summary>
        public bool IsHerosStacksizeInBB
        {
            get { return _isHerosStacksizeInBB; }
            set
            {
                _isHerosStacksizeInBB = value;
                RaisePropertyChanged("IsHerosStacksizeInBB");
            }
        }

        public bool IsHerosStacksizeInM
        {
            get { return _isHerosStacksizeInM; }
            set
            {
                _isHerosStacksizeInM = value;
                RaisePropertyChanged("IsHerosStacksizeInM");
            }
        }

        public RangeViewModel EffStackVsHeroRange
        {
            get { return _effStackVsHeroRange; }
            set
            {
                _effStackVsHeroRange = value;
                RaisePropertyChanged("EffStackVsHeroRange");
            }
        }

        public RangeViewModel EffStackAmongNextPlayersRange
        {
            get { return _effStackAmongNextPlayersRange; }
            set
            {
                _effStackAmongNextPlayersRange = value;
                RaisePropertyChanged("EffStackAmongNextPlayersRange");
            }
        }

        /// <summary>
        /// Decides the unit for EffStackAmongNextPlayersRange in GetModel.
        /// </summary>
        public bool IsEffStackAmongNextPlayersInBB
        {
            get { return _isEffStackAmongNextPlayersInBB; }
            set
            {
                _isEffStackAmongNextPlayersInBB = value;
                RaisePropertyChanged("IsEffStackAmongNextPlayersInBB");
            }
        }

        public bool IsEffStackAmongNextPlayersInM
        {
            get { return _isEffStackAmongNextPlayersInM; }
            set
            {
                _isEffStackAmongNextPlayersInM = value;
                RaisePropertyChanged("IsEffStackAmongNextPlayersInM");
            }
        }

        /// <summary>
        /// Decides the unit for EffStackVsHeroRange in GetModel.
        /// </summary>
        public bool IsEffStackVsHeroInBB
        {
            get { return _isEffStackVsHeroInBB; }
            set
            {
                _isEffStackVsHeroInBB = value;
                RaisePropertyChanged("IsEffStackVsHeroInBB");
            }
        }

        public bool IsEffStackVsHeroInM
        {
            get { return _isEffStackVsHeroInM; }
            set
            {
                _isEffStackVsHeroInM = value;
                RaisePropertyChanged("IsEffStackVsHeroInM");
            }
        }

        public RangeViewModel HandsRange
        {
            get { return _handsRange; }
            set
            {
                _handsRange = value;
                RaisePropertyChanged("HandsRange");
            }
        }

        public bool ConsiderStacksizeInTheEndOfLastHand
        {
            get { return _considerStacksizeInTheEndOfLastHand; }
            set
            {
                _considerStacksizeInTheEndOfLastHand = value;
                RaisePropertyChanged("ConsiderStacksizeInTheEndOfLastHand");
            }
        }

        public PositionsDialogViewModel PlayersPositions
        {
            get { return _playersPositions; }
            set
            {
                _playersPositions = value;
                RaisePropertyChanged("PlayersPositions");
            }
        }

        public PositionsDialogViewModel HerosPositions
        {
            get { return _herosPositions; }
            set
            {
                _herosPositions = value;
                RaisePropertyChanged("HerosPositions");
            }
        }

        /// <summary>
        /// Assigning a new list here attaches no handler; SetModel subscribes to its Items
        /// collection itself after assigning it.
        /// </summary>
        public ListViewModel<Filter, MultiEntityViewModel<Filter>> IncludingFilters
        {
            get { return _includingFilters; }
            set
            {
                _includingFilters = value;
                RaisePropertyChanged("IncludingFilters");
            }
        }

        public ListViewModel<Filter, MultiEntityViewModel<Filter>> ExcludingFilters
        {
            get { return _excludingFilters; }
            set
            {
                _excludingFilters = value;
                RaisePropertyChanged("ExcludingFilters");
            }
        }

        public bool IsIncludingFiltersOr
        {
            get { return _isIncludingFiltersOr; }
            set
            {
                _isIncludingFiltersOr = value;
                RaisePropertyChanged("IsIncludingFiltersOr");
            }
        }

        public bool IsExcludingFiltersOr
        {
            get { return _isExcludingFiltersOr; }
            set
            {
                _isExcludingFiltersOr = value;
                RaisePropertyChanged("IsExcludingFiltersOr");
            }
        }

        /// <summary>
        /// Setting this also reruns ChangePositionPostflopDoesntMatterProperty, so the
        /// doesn't-matter notification, if any, arrives before this property's own.
        /// </summary>
        public bool IsInPositionToHeroOnPostflop
        {
            get { return _isInPositionToHeroOnPostflop; }
            set
            {
                _isInPositionToHeroOnPostflop = value;
                ChangePositionPostflopDoesntMatterProperty();
                RaisePropertyChanged("IsInPositionToHeroOnPostflop");
            }
        }

        /// <summary>
        /// Follows the same sequence. While this flag is true, the helper leaves
        /// IsPositionPostlopDoesntMatter unchanged.
        /// </summary>
        public bool IsOutOfPositionToHeroOnPostflop
        {
            get { return _isOutOfPositionToHeroOnPostflop; }
            set
            {
                _isOutOfPositionToHeroOnPostflop = value;
                ChangePositionPostflopDoesntMatterProperty();
                RaisePropertyChanged("IsOutOfPositionToHeroOnPostflop");
            }
        }

        /// <summary>
        /// Assigning this directly does not change either explicit postflop flag.
        /// </summary>
        public bool IsPositionPostlopDoesntMatter
        {
            get { return _isPositionPostlopDoesntMatter; }
            set
            {
                _isPositionPostlopDoesntMatter = value;
                RaisePropertyChanged("IsPositionPostlopDoesntMatter");
            }
        }

        /// <summary>
        /// Reruns ChangeActsOnPreflopDoesntMatterProperty before notifying. While this flag is
        /// true, that helper changes nothing.
        /// </summary>
        public bool IsActsOnPreflopBeforeHero
        {
            get { return _isActsOnPreflopBeforeHero; }
            set
            {
                _isActsOnPreflopBeforeHero = value;
                ChangeActsOnPreflopDoesntMatterProperty();
                RaisePropertyChanged("IsActsOnPreflopBeforeHero");
            }
        }

        /// <summary>
        /// Reruns the same helper, whose target value is the negation of this flag.
        /// </summary>
        public bool IsActsOnPreflopAfterHero
        {
            get { return _isActsOnPreflopAfterHero; }
            set
            {
                _isActsOnPreflopAfterHero = value;
                ChangeActsOnPreflopDoesntMatterProperty();
                RaisePropertyChanged("IsActsOnPreflopAfterHero");
            }
        }

        /// <summary>
        /// Assigning this directly does not change either explicit preflop flag.
        /// </summary>
        public bool IsActsOnPreflopDoesntMatter
        {
            get { return _isActsOnPreflopDoesntMatter; }
            set
            {
                _isActsOnPreflopDoesntMatter = value;
                RaisePropertyChanged("IsActsOnPreflopDoesntMatter");
            }
        }

        public bool IsReg
        {
            get { return _isReg; }
            set
            {
                _isReg = value;
                RaisePropertyChanged("IsReg");
            }
        }

        public bool IsFish
        {
            get { return _isFish; }
            set
            {
                _isFish = value;
                RaisePropertyChanged("IsFish");
            }
        }

        public bool IsZoom
        {
            get { return _isZoom; }
            set
            {
                _isZoom = value;
                RaisePropertyChanged("IsZoom");
            }
        }

        public bool IsNotPacific
        {
            get { return _isNotPacific; }
            set
            {
                _isNotPacific = value;
                RaisePropertyChanged("IsNotPacific");
            }
        }

        public RangeViewModel ChipsumRange
        {
            get { return _chipsumRange; }
            set
            {
                _chipsumRange = value;
                RaisePropertyChanged("ChipsumRange");
            }
        }

        /// <summary>
        /// Unlike the position setters, the street setters notify first and recompute
        /// IsAllStreetsSelected afterwards. A listener reacting to ShowOnPreflop therefore still
        /// sees the old IsAllStreetsSelected.
        /// </summary>
        public bool ShowOnPreflop
        {
            get { return _showOnPreflop; }
            set
            {
                _showOnPreflop = value;
                RaisePropertyChanged("ShowOnPreflop");
                ChangeIsAllStreetsSelectedProperty();
            }
        }

        public bool ShowOnFlop
        {
            get { return _showOnFlop; }
            set
            {
                _showOnFlop = value;
                RaisePropertyChanged("ShowOnFlop");
                ChangeIsAllStreetsSelectedProperty();
            }
        }

        public bool ShowOnTurn
        {
            get { return _showOnTurn; }
            set
            {
                _showOnTurn = value;
                RaisePropertyChanged("ShowOnTurn");
                ChangeIsAllStreetsSelectedProperty();
            }
        }

        public bool ShowOnRiver
        {
            get { return _showOnRiver; }
            set
            {
                _showOnRiver = value;
                RaisePropertyChanged("ShowOnRiver");
                ChangeIsAllStreetsSelectedProperty();
            }
        }

        /// <summary>
        /// SetModel changes Left and Right on this instance after assigning it, so those changes
        /// are reported by the RangeViewModel itself, not through this setter.
        /// </summary>
        public RangeViewModel PlayersLeftInHandRange
        {
            get { return _playersLeftInHandRange; }
            set
            {
                _playersLeftInHandRange = value;
                RaisePropertyChanged("PlayersLeftInHandRange");
            }
        }

        public bool HideIfPlayerFolded
        {
            get { return _hideIfPlayerFolded; }
            set
            {
                _hideIfPlayerFolded = value;
                RaisePropertyChanged("HideIfPlayerFolded");
            }
        }

        /// <summary>
        /// Saved by GetModel without a reset, including when it is ZeroToInf, together with
        /// IsEffStackOnFirstActionInBB as its unit.
        /// </summary>
        public RangeViewModel EffStackOnFirstActionRange
        {
            get { return _effStackOnFirstActionRange; }
            set
            {
                _effStackOnFirstActionRange = value;
                RaisePropertyChanged("EffStackOnFirstActionRange");
            }
        }

        /// <summary>
        /// Saved to the model. IsEffStackOnFirstActionInM is set to its negation on load and is not
        /// saved.
        /// </summary>
        public bool IsEffStackOnFirstActionInBB
        {
            get { return _isEffStackOnFirstActionInBB; }
            set
            {
                _isEffStackOnFirstActionInBB = value;
                RaisePropertyChanged("IsEffStackOnFirstActionInBB");
            }
        }

        public bool IsEffStackOnFirstActionInM
        {
            get { return _isEffStackOnFirstActionInM; }
            set
            {
                _isEffStackOnFirstActionInM = value;
                RaisePropertyChanged("IsEffStackOnFirstActionInM");
            }
        }

        public RangeViewModel EffStackOnFirstActionAmongVpipedRange
        {
            get { return _effStackOnFirstActionAmongVpipedRange; }
            set
            {
                _effStackOnFirstActionAmongVpipedRange = value;
                RaisePropertyChanged("EffStackOnFirstActionAmongVpipedRange");
            }
        }

        public bool IsEffStackOnFirstActionAmongVpipedInBB
        {
            get { return _isEffStackOnFirstActionAmongVpipedInBB; }
            set
            {
                _isEffStackOnFirstActionAmongVpipedInBB = value;
                RaisePropertyChanged("IsEffStackOnFirstActionAmongVpipedInBB");
            }
        }

        public bool IsEffStackOnFirstActionAmongVpipedInM
        {
            get { return _isEffStackOnFirstActionAmongVpipedInM; }
            set
            {
                _isEffStackOnFirstActionAmongVpipedInM = value;
                RaisePropertyChanged("IsEffStackOnFirstActionAmongVpipedInM");
            }
        }

        public bool IsPlayerDidOpenRaise
        {
            get { return _isPlayerDidOpenRaise; }
            set
            {
                _isPlayerDidOpenRaise = value;
                RaisePropertyChanged("IsPlayerDidOpenRaise");
            }
        }

        public bool IsPlayerDid3bet
        {
            get { return _isPlayerDid3bet; }
            set
            {
                _isPlayerDid3bet = value;
                RaisePropertyChanged("IsPlayerDid3bet");
            }
        }

        public bool IsPlayerDidCall3bet
        {
            get { return _isPlayerDidCall3bet; }
            set
            {
                _isPlayerDidCall3bet = value;
                RaisePropertyChanged("IsPlayerDidCall3bet");
            }
        }

        public bool IsPlayerDidCallOpenRaise
        {
            get { return _isPlayerDidCallOpenRaise; }
            set
            {
                _isPlayerDidCallOpenRaise = value;
                RaisePropertyChanged("IsPlayerDidCallOpenRaise");
            }
        }

        public bool IsHuOnFlop
        {
            get { return _isHuOnFlop; }
            set
            {
                _isHuOnFlop = value;
                RaisePropertyChanged("IsHuOnFlop");
            }
        }

        /// <summary>
        /// Assigning this does not change the four street flags. The street setters overwrite it
        /// whenever they run and the all-four test gives a different value.
        /// </summary>
        public bool IsAllStreetsSelected
        {
            get { return _isAllStreetsSelected; }
            set
            {
                _isAllStreetsSelected = value;
                RaisePropertyChanged("IsAllStreetsSelected");
            }
        }

        public bool IsIgnored
        {
            get { return _isIgnored; }
            set
            {
                _isIgnored = value;
                RaisePropertyChanged("IsIgnored");
            }
        }

        public RangeViewModel OpportunitiesRange
        {
            get { return _opportunitiesRange; }
            set
            {
                _opportunitiesRange = value;
                RaisePropertyChanged("OpportunitiesRange");
            }
        }
        /// <summary>
        /// GetModel saves GetId() of this dialog into OpportuniesFilterId.
        /// </summary>
        public SelectableMultiEntityViewModel<Filter> OpportunitiesFilterDialog
        {
            get { return _opportunitiesFilterDialog; }
            set
            {
                _opportunitiesFilterDialog = value;
                RaisePropertyChanged("OpportunitiesFilterDialog");
            }
        }

        /// <summary>
        /// Replaced on each SetModel. GetModel reads WasSelectionChanged and GetModel from it.
        /// </summary>
        public RoomsDialogViewModel RoomsDialog
        {
            get { return _roomsDialog; }
            set
            {
                _roomsDialog = value;
                RaisePropertyChanged("RoomsDialog");
            }
        }

        public bool PlayerPostedStraddle
        {
            get { return _playerPostedStraddle; }
            set
            {
                _playerPostedStraddle = value;
                RaisePropertyChanged("PlayerPostedStraddle");
            }
        }

        public bool HeroPostedStraddle
        {
            get { return _heroPostedStraddle; }
            set
            {
                _heroPostedStraddle = value;
                RaisePropertyChanged("HeroPostedStraddle");
            }
        }

        public bool HandHasStraddle
        {
            get { return _handHasStraddle; }
            set
            {
                _handHasStraddle = value;
                RaisePropertyChanged("HandHasStraddle");
            }
        }

        public bool PlayerNotPostedStraddle
        {
            get { return _playerNotPostedStraddle; }
            set
            {
                _playerNotPostedStraddle = value;
                RaisePropertyChanged("PlayerNotPostedStraddle");
            }
        }

        public bool HeroNotPostedStraddle
        {
            get { return _heroNotPostedStraddle; }
            set
            {
                _heroNotPostedStraddle = value;
                RaisePropertyChanged("HeroNotPostedStraddle");
            }
        }

        public bool HandHasNotStraddle
        {
            get { return _handHasNotStraddle; }
            set
            {
                _handHasNotStraddle = value;
                RaisePropertyChanged("HandHasNotStraddle");
            }
        }

        public bool IsOmaha
        {
            get { return _isOmaha; }
            set
            {
                _isOmaha = value;
                RaisePropertyChanged("IsOmaha");
            }
        }

        public bool IsHoldem
        {
            get { return _isHoldem; }
            set
            {
                _isHoldem = value;
                RaisePropertyChanged("IsHoldem");
            }
        }
        #endregion

        #region Behaivor methods

        /// <summary>
        /// Builds new sub-view-models from model in a fixed order: ranges and flags first, then the
        /// handlers, then opportunities, rooms, straddles and game type. SetModel stores no
        /// reference to model itself, and because every call creates new instances, handlers
        /// attached by an earlier call remain only on the replaced objects.
        /// </summary>
        public override void SetModel(DisplayOptions model)
        {
            // Raised while properties are assigned from the model, so listeners can tell loading
            // apart from user edits.
            IsSettingModel = true;
            // The players-in-hand count must have a finite upper bound, so right infinity is
            // disabled for this range.
            PlayersInHandRange = new RangeViewModel(model.InitialPlayersRange, DisplayOptions.Default.InitialPlayersRange)
            {
                IsRightInfinityPossible = false
            };
            // The blind and ante ranges pass ZeroToInfInstance as the second constructor argument,
            // while the two player-count ranges use values from DisplayOptions.Default.
            BigBlindRange = new RangeViewModel(model.BBRange, Range.ZeroToInfInstance);
            AnteRange = new RangeViewModel(model.Ante, Range.ZeroToInfInstance);
            // An unrestricted M range means the stored limit, if any, is in BB, so BB is shown;
            // otherwise M is shown. The same rule is used for each stack range below.
            if (model.InitialStacksizeInMRange
                .Equals(Range.ZeroToInf))
            {
                // Example: with InitialStacksizeInMRange at ZeroToInf and
                // InitialStacksizeInBBRange at 20..50, the editor loads 20..50 with the BB flag.
                // With the M range at 5..10, it loads 5..10 with the M flag, and any BB limit is
                // then not shown.
                StacksizeRange = new RangeViewModel(model.InitialStacksizeInBBRange, Range.ZeroToInfInstance);
                IsStacksizeInBB = true;
            }
            else
            {
                StacksizeRange = new RangeViewModel(model.InitialStacksizeInMRange, Range.ZeroToInfInstance);
                IsStacksizeInM = true;
            }

            if (model.EffInitialStacksizeInMRange
                .Equals(Range.ZeroToInf))
            {
                // Same rule for effective stacks: EffInitialStacksizeInMRange decides, and only
                // the chosen range is edited.
                EffStacksizeRange = new RangeViewModel(model.EffInitialStacksizeInBBRange, Range.ZeroToInfInstance);
                IsInitialEffStacksizeInBB = true;
            }
            else
            {
                EffStacksizeRange = new RangeViewModel(model.EffInitialStacksizeInMRange, Range.ZeroToInfInstance);
                IsInitialEffStacksizeInM = true;
            }

            if (model.EffInitialStackVsHeroInM
                .Equals(Range.ZeroToInf))
            {
                // Same rule for the effective stack against the hero.
                EffStackVsHeroRange = new RangeViewModel(model.EffInitialStackVsHeroInBB, Range.ZeroToInfInstance);
                IsEffStackVsHeroInBB = true;
            }
            else
            {
                EffStackVsHeroRange = new RangeViewModel(model.EffInitialStackVsHeroInM, Range.ZeroToInfInstance);
                IsEffStackVsHeroInM = true;
            }

            if (model.HerosInitialStacksizeInMRange
                .Equals(Range.ZeroToInf))
            {
                // Same rule for the hero's stack.
                HerosStacksizeRange = new RangeViewModel(model.HerosInitialStacksizeInBBRange, Range.ZeroToInfInstance);
                IsHerosStacksizeInBB = true;
            }
            else
            {
                HerosStacksizeRange = new RangeViewModel(model.HerosInitialStacksizeInMRange, Range.ZeroToInfInstance);
                IsHerosStacksizeInM = true;
            }

            if (model.EffInitialStackAmongNextPlayersInM
                .Equals(Range.ZeroToInf))
            {
                // Same rule for the effective stack among the next players.
                EffStackAmongNextPlayersRange = new RangeViewModel(model.EffInitialStackAmongNextPlayersInBB, Range.ZeroToInfInstance);
                IsEffStackAmongNextPlayersInBB = true;
            }
            else
            {
                EffStackAmongNextPlayersRange = new RangeViewModel(model.EffInitialStackAmongNextPlayersInM, Range.ZeroToInfInstance);
                IsEffStackAmongNextPlayersInM = true;
            }

            // These two ranges keep an explicit unit flag, stored as a single BB boolean, with M
            // taken as its opposite. They are not split into separate BB and M ranges.
            EffStackOnFirstActionRange = new RangeViewModel(model.EffStackOnFirstActionRange, Range.ZeroToInf);
            IsEffStackOnFirstActionInBB = model.IsEffStackOnFirstActionInBB;
            // Derived from the property just set, so it equals !model.IsEffStackOnFirstActionInBB.
            // The Vpiped pair below reads the model directly and gets the same kind of result.
            IsEffStackOnFirstActionInM = !IsEffStackOnFirstActionInBB;
            EffStackOnFirstActionAmongVpipedRange = new RangeViewModel(model.EffStackOnFirstActionAmongVpipedRange, Range.ZeroToInf);
            IsEffStackOnFirstActionAmongVpipedInBB = model.IsEffStackOnFirstActionAmongVpipedInBB;
            IsEffStackOnFirstActionAmongVpipedInM = !model.IsEffStackOnFirstActionAmongVpipedInBB;
            HandsRange = new RangeViewModel(model.HandsRange, Range.ZeroToInfInstance);

            // These flags are copied without any transformation.
            IsZoom = model.IsZoom;
            IsNotPacific = model.IsNotPacific;
            ChipsumRange = new RangeViewModel(model.Chipsum, Range.ZeroToInfInstance);
            // Each position dialog is built from its own model value and read back separately in
            // GetModel.
            PlayersPositions = new PositionsDialogViewModel(model.Position);
            HerosPositions = new PositionsDialogViewModel(model.HerosPosition);
            IsReg = model.IsReg;
            IsFish = model.IsFish;
            // Each street assignment reruns ChangeIsAllStreetsSelectedProperty. If all four are
            // true, IsAllStreetsSelected becomes true only once ShowOnRiver is assigned.
            ShowOnPreflop = model.ShowOnPreflop;
            ShowOnFlop = model.ShowOnFlop;
            ShowOnTurn = model.ShowOnTurn;
            ShowOnRiver = model.ShowOnRiver;
            // The doesn't-matter flag is not loaded; it comes out of these two setters. Example,
            // starting from false with both model flags false: setting IsActsOnPreflopAfterHero to
            // false flips IsActsOnPreflopDoesntMatter to true, then setting
            // IsActsOnPreflopBeforeHero to false finds it already equal to !false and leaves it.
            IsActsOnPreflopAfterHero = model.IsInPositionToHeroPreflop;
            IsActsOnPreflopBeforeHero = model.IsOutOfPositionToHeroPreflop;
            // The postflop flags go through the same sequence with
            // ChangePositionPostflopDoesntMatterProperty, so IsPositionPostlopDoesntMatter is
            // derived here as well, not loaded.
            IsInPositionToHeroOnPostflop = model.IsInPositionToHero;
            IsOutOfPositionToHeroOnPostflop = model.IsOutOfPositionToHero;
            // Right infinity is disabled here too, since the number of players left is bounded.
            PlayersLeftInHandRange = new RangeViewModel(model.PlayersLeftRange, DisplayOptions.Default.PlayersLeftRange)
            {
                IsRightInfinityPossible = false
            };

            // The range is clamped to 2..10 players. For example, a stored 0..12 is shown as
            // 2..10.
            if (PlayersLeftInHandRange.Left < 2)
            {
                // The clamping runs before OnValueChanged is attached to this new range, so it
                // raises no Changed. A stored range of 3..8 passes through unchanged.
                PlayersLeftInHandRange.Left = 2;
            }

            if (PlayersLeftInHandRange.Right > 10)
            {
                PlayersLeftInHandRange.Right = 10;
            }

            // Maps from the model's HideWhenPlayerFolded.
            HideIfPlayerFolded = model.HideWhenPlayerFolded;
            // Both filter lists are rebuilt from the model's entities on each call. GetModel later
            // saves them back as lists of Ids.
            IncludingFilters =
                new FiltersListViewModel(model.FiltersToHit.GetEntities().ToList());
            ExcludingFilters =
                new FiltersListViewModel(model.ExcludingFilters.GetEntities().ToList());
            // The OR flags are copied unchanged.
            IsExcludingFiltersOr = model.IsExcludingFiltersOR;
            IsIncludingFiltersOr = model.IsIncludingFiltersOR;
            IsPlayerDid3bet = model.IsPlayerDid3bet;
            IsPlayerDidCall3bet = model.IsPlayerDidCall3bet;
            IsPlayerDidCallOpenRaise = model.IsPlayerDidCallOpenRaise;
            IsPlayerDidOpenRaise = model.IsPlayerDidOpenRaise;
            IsHuOnFlop = model.IsHuOnFlop;

            // The sub-view-models are subscribed only after loading, so the assignments above
            // never raise Changed.
            IsSettingModel = false;
            // ModelUpdated fires before the remaining options below are loaded and before the
            // change handlers are attached.
            ModelUpdated?.Invoke();

            // Handlers attach to the instances just created. This covers every RangeViewModel
            // built above, both position dialogs and both filter lists.
            PlayersInHandRange.PropertyChanged += OnValueChanged;
            BigBlindRange.PropertyChanged += OnValueChanged;
            AnteRange.PropertyChanged += OnValueChanged;
            ChipsumRange.PropertyChanged += OnValueChanged;
            PlayersPositions.PropertyChanged += OnValueChanged;
            HerosPositions.PropertyChanged += OnValueChanged;
            HandsRange.PropertyChanged += OnValueChanged;
            PlayersLeftInHandRange.PropertyChanged += OnValueChanged;
            StacksizeRange.PropertyChanged += OnValueChanged;
            HerosStacksizeRange.PropertyChanged += OnValueChanged;
            EffStackVsHeroRange.PropertyChanged += OnValueChanged;
            EffStacksizeRange.PropertyChanged += OnValueChanged;
            EffStackOnFirstActionAmongVpipedRange.PropertyChanged += OnValueChanged;
            EffStackOnFirstActionRange.PropertyChanged += OnValueChanged;
            EffStackAmongNextPlayersRange.PropertyChanged += OnValueChanged;
            // Additions, removals, moves, replacements and resets of filter items raise Changed. A
            // property change inside a filter item does not reach these handlers.
            IncludingFilters.Items.CollectionChanged += OnCollectionValuesChanged;
            ExcludingFilters.Items.CollectionChanged += OnExcludingCollectionValuesChanged;
            // Assigned after the handlers are attached. It is a plain flag, so it raises
            // PropertyChanged only.
            IsIgnored = model.IsIgnored;
            // Created after ModelUpdated, so listeners to that event cannot see this range for the
            // new model yet. It is subscribed right away.
            OpportunitiesRange = new RangeViewModel(model.Opportunities, Range.ZeroToInf);
            OpportunitiesRange.PropertyChanged += OnValueChanged;
            // A filter is restored only if its id is non-zero, was marked as set manually and
            // still names an existing Filter; otherwise the dialog starts with no selection. The
            // IsValidEntityId check comes first so GetEntityOrThrow is not reached for an id whose
            // entity no longer exists.
            OpportunitiesFilterDialog = new SelectableMultiEntityViewModel<Filter>(model.OpportuniesFilterId != 0 && model.IsOpportunityFilterIdSetManually && model.OpportuniesFilterId.IsValidEntityId<Filter>() ? model.OpportuniesFilterId.GetEntityOrThrow<Filter>() : null, true, null);
            // A change of selection in this dialog raises Changed through OnValueChanged.
            OpportunitiesFilterDialog.PropertyChanged += OnValueChanged;
            // Rooms are stored either as an include list or as an exclude list. When an exclude
            // list is present it is subtracted from the include list, or from all rooms if there
            // is none, so the dialog always receives the set of rooms that are selected.
            RoomsDialog = model.ExcludingRooms != null && model.ExcludingRooms.Count != 0 ?
                new RoomsDialogViewModel((model.IncludingRooms ?? RoomsHelper.AllRooms).Except(model.ExcludingRooms).ToList(), true, null) :
                new RoomsDialogViewModel(model.IncludingRooms ?? AllRoomsList, true, null);
            // The six straddle flags are copied one-to-one, and GetModel saves all six back the
            // same way.
            PlayerPostedStraddle = model.PlayerPostedStraddle;
            HeroPostedStraddle = model.HeroPostedStraddle;
            HandHasStraddle = model.HandHasStraddle;
            PlayerNotPostedStraddle = model.PlayerNotPostedStraddle;
            HeroNotPostedStraddle = model.HeroNotPostedStraddle;
            HandHasNotStraddle = model.HandHasNotStraddle;

            // With no stored game type, both game flags keep their current values.
            if (model.PokerGame.HasValue)
            {
                // Each flag is true only for its own game, so any other stored game clears both.
                IsOmaha = model.PokerGame == PokerGames.Omaha;
                IsHoldem = model.PokerGame == PokerGames.TexasHoldem;
            }
        }

        /// <summary>
        /// Writes every edited value into the given instance. It assumes SetModel has already built
        /// the sub-view-models it reads.
        /// </summary>
        public override DisplayOptions GetModel(DisplayOptions model)
        {
            // Each range is saved through its RangeViewModel's own GetModel.
            model.InitialPlayersRange = PlayersInHandRange.GetModel();

            model.BBRange = BigBlindRange.GetModel();
            model.Ante = AnteRange.GetModel();
            model.Chipsum = ChipsumRange.GetModel();
            // Maps back to HideWhenPlayerFolded.
            model.HideWhenPlayerFolded = HideIfPlayerFolded;
            model.Position = PlayersPositions.GetModel();
            model.HerosPosition = HerosPositions.GetModel();

            // Filters are saved as lists of Ids in the order each list's GetModel returns them;
            // the Filter objects themselves are not kept.
            model.ExcludingFilters = ExcludingFilters.GetModel().Select(x => x.Id).ToList();
            model.FiltersToHit = IncludingFilters.GetModel().Select(x => x.Id).ToList();
            model.IsExcludingFiltersOR = IsExcludingFiltersOr;
            model.IsIncludingFiltersOR = IsIncludingFiltersOr;
            model.HandsRange = HandsRange.GetModel();

            // Saved with the same crosswise mapping that SetModel uses. The doesn't-matter flags
            // are not saved; they are rebuilt by the setters on the next load.
            model.IsInPositionToHero = IsInPositionToHeroOnPostflop;
            model.IsOutOfPositionToHero = IsOutOfPositionToHeroOnPostflop;
            model.IsInPositionToHeroPreflop = IsActsOnPreflopAfterHero;
            model.IsOutOfPositionToHeroPreflop = IsActsOnPreflopBeforeHero;
            // Plain flags are copied back without any transformation.
            model.IsFish = IsFish;
            model.IsReg = IsReg;
            model.IsHuOnFlop = IsHuOnFlop;
            model.IsNotPacific = IsNotPacific;
            model.IsPlayerDid3bet = IsPlayerDid3bet;
            model.IsPlayerDidCall3bet = IsPlayerDidCall3bet;
            model.IsPlayerDidCallOpenRaise = IsPlayerDidCallOpenRaise;
            model.IsPlayerDidOpenRaise = IsPlayerDidOpenRaise;
            model.IsZoom = IsZoom;

            // Saved after the 2..10 clamp applied on load, so a stored 0..12 is saved as 2..10
            // unless the user edited the range since.
            model.PlayersLeftRange = PlayersLeftInHandRange.GetModel();
            model.ShowOnFlop = ShowOnFlop;
            model.ShowOnPreflop = ShowOnPreflop;
            model.ShowOnTurn = ShowOnTurn;
            model.ShowOnRiver = ShowOnRiver;
            // Saved together with the street flags; IsAllStreetsSelected is not saved.
            model.IsIgnored = IsIgnored;

            // Both unit variants are reset to ZeroToInf first, so at most one of them carries a
            // limit. SetModel relies on this: it picks the BB variant whenever the M variant is
            // ZeroToInf.
            model.InitialStacksizeInBBRange = Range.ZeroToInf;
            model.InitialStacksizeInMRange = Range.ZeroToInf;
            // A range left at ZeroToInf means no limit, so it stays unset in both units whatever
            // the unit flag says.
            if (!StacksizeRange.GetModel()
                .Equals(Range.ZeroToInf))
            {
                // Example: a range of 10..30 with IsStacksizeInBB true leaves
                // InitialStacksizeInMRange at ZeroToInf and sets InitialStacksizeInBBRange to
                // 10..30. On the next SetModel the M range is ZeroToInf, so 10..30 reloads with
                // the BB flag.
                if (IsStacksizeInBB)
                {
                    model.InitialStacksizeInBBRange = StacksizeRange.GetModel();
                }
                else
                {
                    model.InitialStacksizeInMRange = StacksizeRange.GetModel();
                }
            }

            // The same reset-then-fill pattern for the hero's stack.
            model.HerosInitialStacksizeInBBRange = Range.ZeroToInf;
            model.HerosInitialStacksizeInMRange = Range.ZeroToInf;
            if (!HerosStacksizeRange.GetModel()
                .Equals(Range.ZeroToInf))
            {
                if (IsHerosStacksizeInBB)
                {
                    model.HerosInitialStacksizeInBBRange = HerosStacksizeRange.GetModel();
                }
                else
                {
                    model.HerosInitialStacksizeInMRange = HerosStacksizeRange.GetModel();
                }
            }

            // The same pattern for the effective stack against the hero.
            model.EffInitialStackVsHeroInBB = Range.ZeroToInf;
            model.EffInitialStackVsHeroInM = Range.ZeroToInf;
            if (!EffStackVsHeroRange.GetModel()
                .Equals(Range.ZeroToInf))
            {
                if (IsEffStackVsHeroInBB)
                {
                    model.EffInitialStackVsHeroInBB = EffStackVsHeroRange.GetModel();
                }
                else
                {
                    model.EffInitialStackVsHeroInM = EffStackVsHeroRange.GetModel();
                }
            }
            // The same pattern for the effective initial stack.
            model.EffInitialStacksizeInBBRange = Range.ZeroToInf;
            model.EffInitialStacksizeInMRange = Range.ZeroToInf;
            if (!EffStacksizeRange.GetModel()
                .Equals(Range.ZeroToInf))
            {
                if (IsInitialEffStacksizeInBB)
                {
                    model.EffInitialStacksizeInBBRange = EffStacksizeRange.GetModel();
                }
                else
                {
                    model.EffInitialStacksizeInMRange = EffStacksizeRange.GetModel();
                }
            }

            // The same pattern for the effective stack among the next players.
            model.EffInitialStackAmongNextPlayersInBB = Range.ZeroToInf;
            model.EffInitialStackAmongNextPlayersInM = Range.ZeroToInf;
            if (!EffStackAmongNextPlayersRange.GetModel()
                .Equals(Range.ZeroToInf))
            {
                if (IsEffStackAmongNextPlayersInBB)
                {
                    model.EffInitialStackAmongNextPlayersInBB = EffStackAmongNextPlayersRange.GetModel();
                }
                else
                {
                    model.EffInitialStackAmongNextPlayersInM = EffStackAmongNextPlayersRange.GetModel();
                }
            }
            // There is no reset here: the range is saved as edited, including ZeroToInf, together
            // with its BB flag.
            model.EffStackOnFirstActionRange = EffStackOnFirstActionRange.GetModel();
            model.IsEffStackOnFirstActionInBB = IsEffStackOnFirstActionInBB;
            model.EffStackOnFirstActionAmongVpipedRange = EffStackOnFirstActionAmongVpipedRange.GetModel();
            model.IsEffStackOnFirstActionAmongVpipedInBB = IsEffStackOnFirstActionAmongVpipedInBB;

            // Saved through the range's own GetModel.
            model.Opportunities = OpportunitiesRange.GetModel();
            model.OpportuniesFilterId = OpportunitiesFilterDialog.GetId();
            // Any non-zero filter id counts as set manually; an id of 0 means no filter was
            // chosen.
            model.IsOpportunityFilterIdSetManually = model.OpportuniesFilterId != 0;

            // Rooms are written back only when the user changed the selection in the dialog;
            // otherwise the stored include and exclude lists are left exactly as they were loaded.
            if (RoomsDialog.WasSelectionChanged)
            {
                // Only the Count and the members of the returned rooms are used below.
                var rooms = RoomsDialog.GetModel();
                // Selecting every room, or none, is stored as no restriction: both lists become
                // null.
                if (rooms.Count == RoomsHelper.RoomsCount || rooms.Count == 0)
                {
                    model.IncludingRooms = null;
                    model.ExcludingRooms = null;
                }
                else if (rooms.Count < RoomsHelper.RoomsCount / 2)
                {
                    // Example with RoomsHelper.RoomsCount at 20: 5 selected rooms give 5 < 10, so
                    // the 5 are saved as IncludingRooms. The count is halved with integer
                    // division, so a count of 21 also gives a threshold of 10.
                    model.ExcludingRooms = null;
                    model.IncludingRooms = rooms.ToList();
                }
                else
                {
                    // Example with RoomsCount at 20: 15 selected rooms give an exclude list of the
                    // 5 others, and exactly 10 selected also land here, since 10 < 10 is false.
                    // The excluded rooms are computed from RoomsHelper.AllRooms, not from the
                    // stored include list.
                    model.IncludingRooms = null;
                    model.ExcludingRooms = RoomsHelper.AllRooms.Except(rooms).ToList();
                }
            }

            // The straddle flags are saved one-to-one.
            model.PlayerPostedStraddle = PlayerPostedStraddle;
            model.HeroPostedStraddle = HeroPostedStraddle;
            model.HandHasStraddle = HandHasStraddle;
            model.PlayerNotPostedStraddle = PlayerNotPostedStraddle;
            model.HeroNotPostedStraddle = HeroNotPostedStraddle;
            model.HandHasNotStraddle = HandHasNotStraddle;

            // Omaha takes precedence if both flags are set; null means the popup is not limited to
            // one game.
            model.PokerGame = IsOmaha ? PokerGames.Omaha : IsHoldem ? PokerGames.TexasHoldem : (PokerGames?)null;

            // Returns the same instance it was given, now updated; no new DisplayOptions is
            // created.
            return model;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Keeps IsAllStreetsSelected true only while all four streets are shown, and assigns it
        /// only when the value changes, so no notification is raised without a change.
        /// </summary>
        private void ChangeIsAllStreetsSelectedProperty()
        {
            // Example: with all four street flags true the result is true; clearing ShowOnTurn
            // alone makes it false.
            var shouldBeAllStreets = ShowOnPreflop && ShowOnTurn && ShowOnFlop && ShowOnRiver;

            if (IsAllStreetsSelected != shouldBeAllStreets)
            {
                // Assigning through the setter raises the IsAllStreetsSelected notification.
                IsAllStreetsSelected = shouldBeAllStreets;
            }
        }

        /// <summary>
        /// Ignores the sender and the property name, so any property change on a subscribed
        /// sub-view-model raises Changed, whichever property it is.
        /// </summary>
        private void OnValueChanged(object sender, PropertyChangedEventArgs e)
        {
            Changed?.Invoke();
        }

        /// <summary>
        /// Keeps IsPositionPostlopDoesntMatter equal to the negation of
        /// IsInPositionToHeroOnPostflop, except that nothing is changed while
        /// IsOutOfPositionToHeroOnPostflop is true. Toggling the flag through its setter raises its
        /// own change notification.
        /// </summary>
        private void ChangePositionPostflopDoesntMatterProperty()
        {
            // Example: with IsInPositionToHeroOnPostflop set to true,
            // IsPositionPostlopDoesntMatter true and IsOutOfPositionToHeroOnPostflop false, true
            // differs from !true and the out-of-position flag is false, so the flag flips to
            // false. Had it already been false, this check would return.
            if (IsPositionPostlopDoesntMatter ==
                !IsInPositionToHeroOnPostflop)
                return;

            if (IsOutOfPositionToHeroOnPostflop)
                return;

            // Since the first check failed, the flag currently equals
            // IsInPositionToHeroOnPostflop, so flipping it gives !IsInPositionToHeroOnPostflop.
            IsPositionPostlopDoesntMatter = !IsPositionPostlopDoesntMatter;
        }

        /// <summary>
        /// Raises Changed for any property change, regardless of the sender, just as OnValueChanged
        /// does.
        /// </summary>
        private void OnFilterOptionsChanged(object sender, PropertyChangedEventArgs e)
        {
            Changed?.Invoke();
        }

        /// <summary>
        /// Preflop counterpart of the postflop rule: IsActsOnPreflopDoesntMatter follows the
        /// negation of IsActsOnPreflopAfterHero, except that nothing is changed while
        /// IsActsOnPreflopBeforeHero is true.
        /// </summary>
        private void ChangeActsOnPreflopDoesntMatterProperty()
        {
            // Example: IsActsOnPreflopAfterHero set to false while IsActsOnPreflopDoesntMatter and
            // IsActsOnPreflopBeforeHero are both false: false differs from !false, so the flag
            // becomes true. With IsActsOnPreflopBeforeHero true it would stay false.
            if (IsActsOnPreflopDoesntMatter == !IsActsOnPreflopAfterHero)
                return;

            if (IsActsOnPreflopBeforeHero)
                return;

            // Flipping here gives !IsActsOnPreflopAfterHero, for the same reason as in the
            // postflop helper.
            IsActsOnPreflopDoesntMatter = !IsActsOnPreflopDoesntMatter;
        }

        /// <summary>
        /// Raises Changed for every collection change action on the including filters, regardless
        /// of what changed.
        /// </summary>
        private void OnCollectionValuesChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Changed?.Invoke();
        }

        /// <summary>
        /// Does the same for the excluding filters; the two handlers differ only in which Items
        /// collection they are attached to.
        /// </summary>
        private void OnExcludingCollectionValuesChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Changed?.Invoke();
        }

        #endregion
    }
}
