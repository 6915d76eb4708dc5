using System.Collections.Generic;
using System.Linq;
using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A 13x13 grid of starting hands to tick; GetModel gives the 169 cells in grid order.
    /// </summary>
    public class PreflopRangeDialogViewModel : ObservableObject
    {
        public PreflopRangeDialogViewModel(bool[] range)
        {
            // The cells keep the array's order and length; nothing here checks for 169.
            Cells = range.Select(x => new PreflopRangeCellViewModel(x)).ToList();
        }

        public List<PreflopRangeCellViewModel> Cells { get; }

        /// <summary>
        /// A new array each call; changing it does not touch the cells.
        /// </summary>
        public bool[] GetModel() => Cells.Select(x => x.IsSelected).ToArray();
    }

    public class PreflopRangeCellViewModel : ObservableObject
    {
        private bool isSelected;

        public PreflopRangeCellViewModel(bool isSelected)
        {
            this.isSelected = isSelected;
        }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                // Raises the change even when the value is the same.
                isSelected = value;
                RaisePropertyChanged();
            }
        }
    }
}
