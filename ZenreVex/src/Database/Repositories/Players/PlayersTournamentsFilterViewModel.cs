using System;
using System.Collections.Generic;
using System.Windows.Input;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Database.Repositories.Players
{
    /// <summary>
    /// Edits the players list's tournament filter; Apply and Reset hand the resulting filter to
    /// the callback.
    /// </summary>
    public class PlayersTournamentsFilterViewModel : ObservableObject
    {
        private readonly Action<PlayersTournametnsFilter> onFilterChanged;

        public RangeRowViewModel Hands { get; }
        public RangeRowViewModel Vpip { get; }
        public RangeRowViewModel Pfr { get; }
        public RangeRowViewModel Won { get; }
        public RangeRowViewModel Roi { get; }
        public RangeRowViewModel TournamentsCount { get; }
        public List<RangeRowViewModel> Rows { get; }

        public PlayersTournamentsFilterViewModel(PlayersTournametnsFilter filter, Action<PlayersTournametnsFilter> onFilterChanged)
        {
            this.onFilterChanged = onFilterChanged;
            // A null filter is replaced by the defaults.
            filter = filter ?? CreateDefault();
            // Rows holds the same objects as the properties, so edits made through either one
            // reach GetModel.
            Rows = new List<RangeRowViewModel>
            {
                (Hands = new RangeRowViewModel("Hands", filter.HandsRange)),
                (Vpip = new RangeRowViewModel("VPIP", filter.VpipRange)),
                (Pfr = new RangeRowViewModel("PFR", filter.PfrRange)),
                (Won = new RangeRowViewModel("Won", filter.WonRange)),
                (Roi = new RangeRowViewModel("ROI", filter.RoiRange)),
                (TournamentsCount = new RangeRowViewModel("Tournaments", filter.TournamentsCountRange))
            };
        }

        /// <summary>
        /// The widest filter: hands and tournament count 0 to infinity, VPIP and PFR 0 to 100, won
        /// and ROI unbounded.
        /// </summary>
        public static PlayersTournametnsFilter CreateDefault()
        {
            return new PlayersTournametnsFilter
            {
                HandsRange = Range.ZeroToInf,
                VpipRange = Range.ZeroTo100,
                PfrRange = Range.ZeroTo100,
                WonRange = PlayersCashFilterViewModel.InfToInf,
                RoiRange = PlayersCashFilterViewModel.InfToInf,
                TournamentsCountRange = Range.ZeroToInf
            };
        }

        public PlayersTournametnsFilter GetModel()
        {
            return new PlayersTournametnsFilter
            {
                HandsRange = Hands.ToRange(),
                VpipRange = Vpip.ToRange(),
                PfrRange = Pfr.ToRange(),
                WonRange = Won.ToRange(),
                RoiRange = Roi.ToRange(),
                TournamentsCountRange = TournamentsCount.ToRange()
            };
        }

        /// <summary>
        /// Each read makes a new command.
        /// </summary>
        public ICommand ApplyCommand => new RelayCommand(ApplyExecute);
        public ICommand ResetCommand => new RelayCommand(ResetExecute);

        public void ApplyExecute()
        {
            onFilterChanged?.Invoke(GetModel());
        }

        /// <summary>Every range back to its widest, and the filter handed on.</summary>
        public void ResetExecute()
        {
            var filter = CreateDefault();
            Hands.Set(filter.HandsRange);
            Vpip.Set(filter.VpipRange);
            Pfr.Set(filter.PfrRange);
            Won.Set(filter.WonRange);
            Roi.Set(filter.RoiRange);
            TournamentsCount.Set(filter.TournamentsCountRange);
            // The rows are reset first, so the filter handed on is the default one.
            ApplyExecute();
        }
    }
}
