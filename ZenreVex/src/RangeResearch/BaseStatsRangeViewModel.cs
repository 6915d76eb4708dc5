using System;
using Common;
using ZenreVex.Common;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Edits the base-stat ranges of a report; Changed follows every edit of a range.
    /// </summary>
    public class BaseStatsRangeViewModel : ViewModelBase<BaseStatsRange>
    {
        public BaseStatsRangeViewModel(BaseStatsRange model, bool setModel) : base(model, setModel)
        {
        }

        public event Action<BaseStatsRangeViewModel> Changed;

        public RangeViewModel Hands { get; private set; }

        public RangeViewModel Vpip { get; private set; }

        public RangeViewModel Pfr { get; private set; }

        public RangeViewModel Limp { get; private set; }

        /// <summary>
        /// Each load builds new range view models, so handlers attached to the old Hands, Vpip, Pfr
        /// or Limp stop seeing edits. Changed itself stays subscribed.
        /// </summary>
        public override void SetModel(BaseStatsRange model)
        {
            base.SetModel(model);
            Hands = Create(model.Hands);
            Vpip = Create(model.Vpip);
            Pfr = Create(model.Pfr);
            Limp = Create(model.Limp);
        }

        public override BaseStatsRange GetModel(BaseStatsRange model)
        {
            // Returns a new object. The passed model is ignored.
            return new BaseStatsRange { Hands = Hands.GetModel(), Vpip = Vpip.GetModel(), Pfr = Pfr.GetModel(), Limp = Limp.GetModel() };
        }

        private RangeViewModel Create(Range range)
        {
            var viewModel = new RangeViewModel(range, this);
            // Any property change of a range raises Changed, not just a value edit, with this view
            // model as the argument.
            viewModel.PropertyChanged += (s, e) => Changed?.Invoke(this);
            return viewModel;
        }
    }
}
