/*
 * Binds a ReportHandDataFilter to editable properties and reports edits back as a freshly built
 * filter. SetModel unpacks the model into plain values and new child view models, passing itself
 * as the range observer so range edits call OnRangeChanged. GetModel writes the values back into a
 * given filter. OnRangeChanged builds a filter and hands it to FilterChanged subscribers and then
 * to changeObserver. dlg_PropertyChanged does the same unless ignoreNotifications is set, which
 * SetModel does only while it loads a model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.FilterEditor;
using ZenreVex.Poker;
using ZenreVex.Poker.Entities;

namespace ZenreVex.DataView
{
    public partial class ReportHandDataFilterViewModel :
        global::Common.ViewModelBase<ReportHandDataFilter>,
        IRangeChangedObserver
    {
        /// <summary>
        /// Second receiver of rebuilt filters, called after FilterChanged; OnRangeChanged skips it
        /// when null.
        /// </summary>
        private readonly IReportHandDataFilterChangedObserver changeObserver;

        /// <summary>
        /// Raised by OnRangeChanged with the whole filter built from the current values, not just
        /// the field that changed.
        /// </summary>
        public event Action<ReportHandDataFilter> FilterChanged;

        /// <summary>
        /// True only while SetModel runs; dlg_PropertyChanged checks it so that assignments made
        /// during loading do not set off filter rebuilds.
        /// </summary>
        private bool ignoreNotifications = false;

        /// <summary>
        /// Replaces the child view models with new instances rather than updating the old ones, so
        /// each swap reaches bindings through the property's PropertyChanged.
        /// </summary>
        public override void SetModel(ReportHandDataFilter model)
        {
            // Raised before any assignment and cleared only after the last one, so no rebuild runs
            // through dlg_PropertyChanged against a half-loaded view model.
            ignoreNotifications = true;

            Positions = new ZenreVex.PopupHudEditor.PositionsDialogViewModel(model.PlayerPositions);
            PositionsOfFirstRaiser = new ZenreVex.PopupHudEditor.PositionsDialogViewModel(model.PositionsOfFirstRaiser);
            IsInPositionFlop = model.IsInPositionFlop;
            IsOutOfPositionFlop = model.IsOutOfPositionFlop;
            DatePlayedHourLeft = model.DatePlayedHourLeft;
            DatePlayedHourRight = model.DatePlayedHourRight;
            // The nullable straddle flag becomes two bools: true gives HasStraddle only, false
            // gives HasNoStraddle only, and null leaves both false. GetModel folds them back.
            HasStraddle = model.HasStraddle != null && model.HasStraddle.Value;
            HasNoStraddle = model.HasStraddle != null && !model.HasStraddle.Value;

            // Only BbAmount below takes its defaults from here.
            var myDefaults = ReportHandDataFilter.Default;

            // Passing this makes the range report its edits through OnRangeChanged.
            // IsRightInfinityPossible is turned off here, as for PlayersInHand, TableSize and
            // FishVpip.
            FishCount = new ZenreVex.Common.RangeViewModel(model.FishCount, this) { IsRightInfinityPossible = false };
            IsCap = model.IsCap;
            IsRegularTable = model.IsRegularTable;
            IsLimit = model.IsLimit;
            IsPotLimit = model.IsPotLimit;
            IsNoLimit = model.IsNoLimit;
            IsOmaha = model.IsOmaha;

            WentToShowdown = model.WentToShowdown;
            WonHand = model.WonHand;
            // A null preflop range becomes an all-false array of 169 entries, which is the shape
            // GetModel turns back into null.
            PreflopRange = new PreflopRangeDialogViewModel(
                model.PreflopRange?.Range ?? new bool[169]);
            SomeonePostedBlindsOutOfQueue = model.SomeonePostedBlindsOutOfQueue;

            ActionFilter = new ReportHandDataActionFilterViewModel(model.ActionFilter, true);

            BbAmount = new RangeViewModel(model.BbAmount, myDefaults.BbAmount, this);
            PlayersInHand = new RangeViewModel(model.PlayersInHand, this) { IsRightInfinityPossible = false };
            TableSize = new RangeViewModel(model.TableSize, this) { IsRightInfinityPossible = false };
            InitialStacksize = new RangeViewModel(model.InitialStacksize, this);
            DistanceToFish = model.DistanceToFish;
            // The FishVpip property edits the model's MaxFishVpip range, and GetModel writes it
            // back to that same field.
            FishVpip = new RangeViewModel(model.MaxFishVpip, this) { IsRightInfinityPossible = false };
            CurrentSessionLengthMinutes = new RangeViewModel(model.CurrentSessionLengthMinutes, this);
            Room = model.Room;
            IsZoom = model.IsZoom;

            ignoreNotifications = false;
        }

        /// <summary>
        /// Writes the current values into the given filter and returns that same instance. Any
        /// filter field this method does not set keeps its existing value.
        /// </summary>
        public override ReportHandDataFilter GetModel(ReportHandDataFilter model)
        {
            model.FishCount = FishCount.GetModel();
            model.IsCap = IsCap;
            model.IsRegularTable = IsRegularTable;
            model.IsLimit = IsLimit;
            model.IsPotLimit = IsPotLimit;
            model.IsNoLimit = IsNoLimit;
            model.IsOmaha = IsOmaha;
            model.WentToShowdown = WentToShowdown;
            model.WonHand = WonHand;
            bool[] rangeValue = PreflopRange.GetModel();
            // A grid with no entry true is stored as null rather than as an empty range. For
            // example, clearing every cell and calling GetModel then SetModel yields the all-false
            // array again.
            model.PreflopRange = (rangeValue.Any(x => x) ? new PreflopRangeHoldem(rangeValue) : null);
            model.SomeonePostedBlindsOutOfQueue = SomeonePostedBlindsOutOfQueue;
            model.ActionFilter = ActionFilter.GetModel();
            model.BbAmount = BbAmount.GetModel();
            model.PlayerPositions = Positions.GetModel();
            model.PositionsOfFirstRaiser = PositionsOfFirstRaiser.GetModel();
            model.PlayersInHand = PlayersInHand.GetModel();
            model.TableSize = TableSize.GetModel();
            model.InitialStacksize = InitialStacksize.GetModel();
            model.IsInPositionFlop = IsInPositionFlop;
            model.IsOutOfPositionFlop = IsOutOfPositionFlop;
            model.DistanceToFish = DistanceToFish;
            model.MaxFishVpip = FishVpip.GetModel();
            model.CurrentSessionLengthMinutes = CurrentSessionLengthMinutes.GetModel();
            model.DatePlayedHourLeft = DatePlayedHourLeft;
            model.DatePlayedHourRight = DatePlayedHourRight;
            model.Room = Room;
            model.IsZoom = IsZoom;

            // Only HasStraddle true gives true, only HasNoStraddle true gives false, and neither
            // gives null. If both are true the result is true, since HasStraddle is the value
            // written.
            if (HasStraddle || HasNoStraddle)
                model.HasStraddle = HasStraddle;
            else
                model.HasStraddle = null;
            
            return model;
        }

        /// <summary>
        /// Choices for DistanceToFish, 0 through 4.
        /// </summary>
        public List<int> AvailableDistancesToFish { get; } = new List<int> { 0, 1, 2, 3, 4 };
        /// <summary>
        /// Hours 0 through 23 offered for DatePlayedHourLeft and DatePlayedHourRight.
        /// </summary>
        public List<int> AvailableDaytimeHours { get; } = new List<int> { 0,1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16,17,18,19,20,21,22,23 };
        public List<Rooms?> AvailableRooms { get; set; }

        /// <summary>
        /// Each property below stores its backing field and raises PropertyChanged with its name as
        /// a string literal, so renaming a property also means changing that literal.
        /// </summary>
        public Rooms? Room
        {
            get =>_Room;
            set
            {
                _Room = value;
                RaisePropertyChanged("Room");
            }
        }
        public RangeViewModel FishCount
        {
            get => _FishCount;
            set { _FishCount = value; RaisePropertyChanged("FishCount"); }
        }

        public RangeViewModel BbAmount
        {
            get => _BbAmount;
            set { _BbAmount = value; RaisePropertyChanged("BbAmount"); }
        }

        public bool IsZoom
        {
            get => _IsZoom;
            set { _IsZoom = value; RaisePropertyChanged("IsZoom"); }
        }

        public bool IsCap
        {
            get => _IsCap;
            set { _IsCap = value; RaisePropertyChanged("IsCap"); }
        }

        public bool IsRegularTable
        {
            get => this._IsRegularTable;
            set
            {
                this._IsRegularTable = value;
                RaisePropertyChanged("IsRegularTable");
            }
        }

        public bool IsLimit
        {
            get => _IsLimit;
            set { _IsLimit = value; RaisePropertyChanged("IsLimit"); }
        }

        public bool IsPotLimit
        {
            get => _IsPotLimit;
            set { _IsPotLimit = value; RaisePropertyChanged("IsPotLimit"); }
        }

        public bool IsNoLimit
        {
            get => _IsNoLimit;
            set { _IsNoLimit = value; RaisePropertyChanged("IsNoLimit"); }
        }

        public bool IsOmaha
        {
            get => _IsOmaha;
            set { _IsOmaha = value; RaisePropertyChanged("IsOmaha"); }
        }
        public RangeViewModel PlayersInHand
        {
            get => _PlayersInHand;
            set { _PlayersInHand = value; RaisePropertyChanged("PlayersInHand"); }
        }
        public RangeViewModel TableSize
        {
            get => _TableSize;
            set { _TableSize = value; RaisePropertyChanged("TableSize"); }
        }
        public RangeViewModel InitialStacksize
        {
            get => _InitialStacksize;
            set { _InitialStacksize = value; RaisePropertyChanged("InitialStacksize"); }
        }
        public bool? WentToShowdown
        {
            get => _WentToShowdown;
            set { _WentToShowdown = value; RaisePropertyChanged("WentToShowdown"); }
        }
        public int? DistanceToFish
        {
            get => _DistanceToFish;
            set { _DistanceToFish = value; RaisePropertyChanged("DistanceToFish"); }
        }
        public RangeViewModel FishVpip
        {
            get => _FishVpip;
            set { _FishVpip = value; RaisePropertyChanged("FishVpip"); }
        }

        public RangeViewModel CurrentSessionLengthMinutes
        {
            get => _CurrentSessionLengthMinutes;
            set { _CurrentSessionLengthMinutes = value; RaisePropertyChanged("CurrentSessionLengthMinutes"); }
        }
        public PreflopRangeDialogViewModel PreflopRange
        {
            get => _PreflopRange;
            set { _PreflopRange = value; RaisePropertyChanged("PreflopRange"); }
        }
        public bool WonHand
        {
            get => _WonHand;
            set { _WonHand = value; RaisePropertyChanged("WonHand"); }
        }
        public bool SomeonePostedBlindsOutOfQueue
        {
            get => _SomeonePostedBlindsOutOfQueue;
            set { _SomeonePostedBlindsOutOfQueue = value; RaisePropertyChanged("SomeonePostedBlindsOutOfQueue"); }
        }
        public ReportHandDataActionFilterViewModel ActionFilter
        {
            get => _ActionFilter;
            set { _ActionFilter = value; RaisePropertyChanged("ActionFilter"); }
        }
        /// <summary>
        /// Built from model.PlayerPositions in SetModel and written back to PlayerPositions by
        /// GetModel.
        /// </summary>
        public PopupHudEditor.PositionsDialogViewModel Positions
        {
            get => _Positions;
            set { _Positions = value; RaisePropertyChanged("Positions"); }
        }
        public PopupHudEditor.PositionsDialogViewModel PositionsOfFirstRaiser
        {
            get => _PositionsOfFirstRaiser;
            set { _PositionsOfFirstRaiser = value; RaisePropertyChanged("PositionsOfFirstRaiser"); }
        }
        public bool IsInPositionFlop
        {
            get => _IsInPositionFlop;
            set { _IsInPositionFlop = value; RaisePropertyChanged("IsInPositionFlop"); }
        }
        public bool IsOutOfPositionFlop
        {
            get => _IsOutOfPositionFlop;
            set { _IsOutOfPositionFlop = value; RaisePropertyChanged("IsOutOfPositionFlop"); }
        }
        /// <summary>
        /// The setter stores any int; nothing here checks it against AvailableDaytimeHours or
        /// against DatePlayedHourRight.
        /// </summary>
        public int DatePlayedHourLeft
        {
            get => _DatePlayedHourLeft;
            set
            {
                _DatePlayedHourLeft = value;
                RaisePropertyChanged("DatePlayedHourLeft");
            }
        }
        public int DatePlayedHourRight
        {
            get => _DatePlayedHourRight;
            set { _DatePlayedHourRight = value; RaisePropertyChanged("DatePlayedHourRight"); }
        }

        /// <summary>
        /// HasStraddle and HasNoStraddle are independent; setting one does not clear the other, so
        /// both can be true, which GetModel resolves to true.
        /// </summary>
        public bool HasStraddle
        {
            get => _HasStraddle;
            set { _HasStraddle = value; RaisePropertyChanged("HasStraddle"); }
        }
        public bool HasNoStraddle
        {
            get => _HasNoStraddle;
            set { _HasNoStraddle = value; RaisePropertyChanged("HasNoStraddle"); }
        }

        /// <summary>This method ignores ignoreNotifications</summary>
        public void OnRangeChanged(Range range)
        {
            // this method is callback for Range changes

            ReportHandDataFilter filter = GetModel();

            // Both receivers get the one object returned by the GetModel() call above, so a change
            // one receiver makes to it is seen by the other.
            if (FilterChanged != null)
                FilterChanged(filter);

            // Runs after the FilterChanged handlers, so changeObserver gets the filter after they
            // have finished with it.
            if (changeObserver != null)
                changeObserver.OnReportHandDataFilterChanged(filter);
        }

        /// <summary>
        /// Forwards to OnRangeChanged with a null range, which OnRangeChanged never reads, and does
        /// nothing while SetModel is loading.
        /// </summary>
        private void dlg_PropertyChanged(
            object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (!ignoreNotifications)
                OnRangeChanged(null);
        }

#pragma warning disable
        /// <summary>
        /// Backing fields for the properties above; assign through the properties so
        /// PropertyChanged fires.
        /// </summary>
        private RangeViewModel _FishCount;
        private RangeViewModel _BbAmount;
        private bool _IsZoom;
        private bool _IsCap;
        private bool _IsRegularTable;
        private bool _IsLimit;
        private bool _IsPotLimit;
        private bool _IsNoLimit;
        private bool _IsOmaha;
        private RangeViewModel _PlayersInHand;
        private RangeViewModel _TableSize;
        private RangeViewModel _InitialStacksize;
        private bool? _WentToShowdown;
        private int? _DistanceToFish;
        private RangeViewModel _FishVpip;
        private RangeViewModel _CurrentSessionLengthMinutes;
        private PreflopRangeDialogViewModel _PreflopRange;
        private bool _WonHand;
        private bool _SomeonePostedBlindsOutOfQueue;
        private ReportHandDataActionFilterViewModel _ActionFilter;
        private PopupHudEditor.PositionsDialogViewModel _Positions;
        private PopupHudEditor.PositionsDialogViewModel _PositionsOfFirstRaiser;
        private bool _IsInPositionFlop;
        private bool _IsOutOfPositionFlop;
        private int _DatePlayedHourLeft;
        private int _DatePlayedHourRight;
        /// <summary>
        /// These two fields back the two straddle bools that SetModel fills from model.HasStraddle;
        /// GetModel folds them back into that one nullable value.
        /// </summary>
        private bool _HasStraddle;
        private bool _HasNoStraddle;
        private Rooms? _Room;
#pragma warning restore
    }
}
