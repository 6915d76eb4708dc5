using System;
using System.Collections.Generic;
using System.Windows.Input;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Database.Repositories.Players
{
    /// <summary>
    /// Edits the players list's cash filter; Apply and Reset hand the resulting filter to the
    /// callback.
    /// </summary>
    public class PlayersCashFilterViewModel : ObservableObject
    {
        private readonly Action<PlayersCashFilter> onFilterChanged;

        public RangeRowViewModel Hands { get; }
        public RangeRowViewModel Vpip { get; }
        public RangeRowViewModel Pfr { get; }
        public RangeRowViewModel Won { get; }
        public RangeRowViewModel WonEv { get; }
        public RangeRowViewModel WinRate { get; }
        public RangeRowViewModel EvWinRate { get; }
        public RangeRowViewModel WonFromHero { get; }
        public List<RangeRowViewModel> Rows { get; }

        public PlayersCashFilterViewModel(PlayersCashFilter filter, Action<PlayersCashFilter> onFilterChanged)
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
                (WonEv = new RangeRowViewModel("EV won", filter.WonEvRange)),
                (WinRate = new RangeRowViewModel("bb/100", filter.WinRateRange)),
                (EvWinRate = new RangeRowViewModel("EV bb/100", filter.EvWinRateRange)),
                (WonFromHero = new RangeRowViewModel("Won from hero", filter.WonFromHeroRange))
            };
        }

        /// <summary>
        /// The widest filter: hands 0 to infinity, VPIP and PFR 0 to 100, the money and rate rows
        /// unbounded.
        /// </summary>
        public static PlayersCashFilter CreateDefault()
        {
            return new PlayersCashFilter
            {
                HandsRange = Range.ZeroToInf,
                VpipRange = Range.ZeroTo100,
                PfrRange = Range.ZeroTo100,
                WonRange = InfToInf,
                WonEvRange = InfToInf,
                WinRateRange = InfToInf,
                EvWinRateRange = InfToInf,
                WonFromHeroRange = InfToInf
            };
        }

        /// <summary>
        /// Unbounded both ways; the tournament filter uses it too. A new range is made on each
        /// read.
        /// </summary>
        internal static Range InfToInf => new Range(double.NegativeInfinity, double.PositiveInfinity);

        public PlayersCashFilter GetModel()
        {
            return new PlayersCashFilter
            {
                HandsRange = Hands.ToRange(),
                VpipRange = Vpip.ToRange(),
                PfrRange = Pfr.ToRange(),
                WonRange = Won.ToRange(),
                WonEvRange = WonEv.ToRange(),
                WinRateRange = WinRate.ToRange(),
                EvWinRateRange = EvWinRate.ToRange(),
                WonFromHeroRange = WonFromHero.ToRange()
            };
        }

        /// <summary>
        /// Computed from the rows as they stand now. A change is raised only by ApplyExecute, so
        /// edits that are not applied do not refresh bindings.
        /// </summary>
        public bool IsDefault => GetModel().IsDefault();

        /// <summary>
        /// Each read makes a new command.
        /// </summary>
        public ICommand ApplyCommand => new RelayCommand(ApplyExecute);
        public ICommand ResetCommand => new RelayCommand(ResetExecute);

        public void ApplyExecute()
        {
            onFilterChanged?.Invoke(GetModel());
            RaisePropertyChanged(nameof(IsDefault));
        }

        /// <summary>Every range back to its widest, and the filter handed on.</summary>
        public void ResetExecute()
        {
            var filter = CreateDefault();
            Hands.Set(filter.HandsRange);
            Vpip.Set(filter.VpipRange);
            Pfr.Set(filter.PfrRange);
            Won.Set(filter.WonRange);
            WonEv.Set(filter.WonEvRange);
            WinRate.Set(filter.WinRateRange);
            EvWinRate.Set(filter.EvWinRateRange);
            WonFromHero.Set(filter.WonFromHeroRange);
            // The rows are reset first, so the filter handed on is the default one.
            ApplyExecute();
        }
    }
}
