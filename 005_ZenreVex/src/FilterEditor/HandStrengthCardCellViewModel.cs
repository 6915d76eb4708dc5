using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// One condition (hand value and board masks) in a hand-strength card.
    /// </summary>
    public class HandStrengthCardCellViewModel : ViewModelBase<HandStrengthCardCell>, ISelectable
    {
        public HandStrengthCardCellViewModel(HandStrengthCardCell model, object parent)
            : base(model, true, parent)
        {
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// True while the cell sets no mask.
        /// </summary>
        public bool IsEmpty => !Model.RequiresBoardHit && !Model.DependsOnHandValue;
    }
}
