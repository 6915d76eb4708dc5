using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Bindable copy of a Range. GetModel gives a new Range, so the edited model (often a shared
    /// instance such as Range.ZeroToInfInstance) is never changed in place.
    /// </summary>
    public class RangeViewModel : ViewModelBase<Range>, IHasIsDefault
    {
        private double left;
        private double right;
        private bool isRightInfinityPossible = true;

        public RangeViewModel(Range model) : this(model, null, null)
        {
        }

        public RangeViewModel(Range model, object parent) : this(model, null, parent)
        {
        }

        /// <param name="defaultRange">The range counted as default (IsDefault); null: none.</param>
        public RangeViewModel(Range model, Range defaultRange, object parent = null) : base(model, true, parent)
        {
            DefaultRange = defaultRange;
        }

        public Range DefaultRange { get; }

        public double Left
        {
            get => left;
            set
            {
                left = value;
                RaisePropertyChanged();
            }
        }

        public double Right
        {
            get => right;
            set
            {
                right = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Whether the view offers an infinite right end.
        /// </summary>
        public bool IsRightInfinityPossible
        {
            get => isRightInfinityPossible;
            set
            {
                isRightInfinityPossible = value;
                RaisePropertyChanged();
            }
        }

        public override void SetModel(Range model)
        {
            base.SetModel(model);
            Left = model.Left;
            Right = model.Right;
        }

        public override Range GetModel(Range model)
        {
            return new Range(Left, Right);
        }

        public bool IsDefault()
        {
            return DefaultRange != null && DefaultRange.Equals(GetModel());
        }
    }
}
