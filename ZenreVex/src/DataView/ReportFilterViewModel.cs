using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The report filter popup: the hand rules, the tournament rules and the rebuys range.
    /// GetModel writes them into the kept model.
    /// </summary>
    public class ReportFilterViewModel : ViewModelBase<ReportFilter>
    {
        private ReportHandDataFilterViewModel reportHandDataFilter;
        private bool hasBounty;
        private Rooms? tournamentRoom;

        public ReportFilterViewModel(ReportFilter model, bool setModel, object parent) : base(model, setModel, parent)
        {
        }

        public ReportHandDataFilterViewModel ReportHandDataFilter
        {
            get => reportHandDataFilter;
            set
            {
                reportHandDataFilter = value;
                RaisePropertyChanged();
            }
        }

        public RangeViewModel BuyIn { get; private set; }

        public RangeViewModel InitialStacksizeInBb { get; private set; }

        public RangeViewModel TotalPlayers { get; private set; }

        public RangeViewModel TournamentTableSize { get; private set; }

        public RangeViewModel RebuysRange { get; private set; }

        public bool HasBounty
        {
            get => hasBounty;
            set
            {
                hasBounty = value;
                RaisePropertyChanged();
            }
        }

        public Rooms? TournamentRoom
        {
            get => tournamentRoom;
            set
            {
                tournamentRoom = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Replaces every child view model. RaisePropertyChanged(string.Empty) at the end tells
        /// bindings about the new ones, because the range properties' setters raise nothing.
        /// </summary>
        public override void SetModel(ReportFilter model)
        {
            base.SetModel(model);
            // The hand rules' view model gets a null parent, while the range view models get this
            // one.
            ReportHandDataFilter = new ReportHandDataFilterViewModel(model.ReportHandDataFilter, null);
            var trny = model.TournamentInfoFilter;
            BuyIn = new RangeViewModel(trny.BuyIn, this);
            InitialStacksizeInBb = new RangeViewModel(trny.InitialStacksizeInBb, this);
            TotalPlayers = new RangeViewModel(trny.TotalPlayers, this);
            // Table size cannot be open on the right, which fits the default range of 2 to 10.
            TournamentTableSize = new RangeViewModel(trny.TableSize, this) { IsRightInfinityPossible = false };
            RebuysRange = new RangeViewModel(model.RebuysRange, this);
            HasBounty = trny.HasBounty;
            TournamentRoom = trny.Room;
            // An empty property name signals that all properties changed.
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Writes into the given model and its existing TournamentInfoFilter in place and returns
        /// the same instance. The hand rules are replaced by a new object from their view model.
        /// </summary>
        public override ReportFilter GetModel(ReportFilter model)
        {
            model.ReportHandDataFilter = ReportHandDataFilter.GetModel();
            var trny = model.TournamentInfoFilter;
            trny.BuyIn = BuyIn.GetModel();
            trny.InitialStacksizeInBb = InitialStacksizeInBb.GetModel();
            trny.TotalPlayers = TotalPlayers.GetModel();
            trny.TableSize = TournamentTableSize.GetModel();
            trny.HasBounty = HasBounty;
            trny.Room = TournamentRoom;
            model.RebuysRange = RebuysRange.GetModel();
            return model;
        }
    }
}
