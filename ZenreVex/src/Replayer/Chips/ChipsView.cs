using System.Collections.Generic;
using System.Windows.Controls;

namespace ZenreVex.Replayer.Chips
{
    /// <summary>
    /// Shows chip heaps side by side; each item is one heap.
    /// </summary>
    public class ChipsView : ItemsControl
    {
        public double ChipWidth { get; set; }

        public List<List<ReplayerChip>> Chips
        {
            get => (List<List<ReplayerChip>>)ItemsSource;
            set => ItemsSource = value;
        }
    }
}
