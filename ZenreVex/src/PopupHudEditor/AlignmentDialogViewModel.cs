using System;
using System.Windows;
using Common;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The nine-way alignment picker of a cell or of the selected cells. Align first raises
    /// PreviewAlignmentChanged (the old alignment is still set, for undo), then changes and raises
    /// AlignmentChanged.
    /// </summary>
    public class AlignmentDialogViewModel : ObservableObject
    {
        private VerticalAlignment verticalAlignment;
        private HorizontalAlignment horizontalAlignment;

        /// <summary>
        /// With no alignment given, the picker starts centred both ways.
        /// </summary>
        public AlignmentDialogViewModel() : this(VerticalAlignment.Center, HorizontalAlignment.Center)
        {
        }

        public AlignmentDialogViewModel(VerticalAlignment verticalAlignment, HorizontalAlignment horizontalAlignment)
        {
            this.verticalAlignment = verticalAlignment;
            this.horizontalAlignment = horizontalAlignment;
            // The view's buttons pass "Vertical,Horizontal", e.g. "Top,Left".
            AlignCommand = new RelayCommand<string>(x =>
            {
                // The parameter needs both halves: parts[1] must exist, and Enum.Parse throws on a
                // name that is not a member.
                string[] parts = x.Split(',');
                Align((VerticalAlignment)Enum.Parse(typeof(VerticalAlignment), parts[0]), (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), parts[1]));
            });
        }

        public event Action<AlignmentDialogViewModel, AlignmentDialogChangedEventArgs> PreviewAlignmentChanged;

        public event Action<AlignmentDialogViewModel, AlignmentDialogChangedEventArgs> AlignmentChanged;

        public RelayCommand<string> AlignCommand { get; }

        public VerticalAlignment VerticalAlignment => verticalAlignment;

        public HorizontalAlignment HorizontalAlignment => horizontalAlignment;

        public void Align(VerticalAlignment vertical, HorizontalAlignment horizontal)
        {
            var args = new AlignmentDialogChangedEventArgs { VerticalAlignment = vertical, HorizontalAlignment = horizontal };
            // Handlers here still read the old alignment through the properties. The same args
            // object then goes to AlignmentChanged.
            PreviewAlignmentChanged?.Invoke(this, args);
            verticalAlignment = vertical;
            horizontalAlignment = horizontal;
            // Raised even when the alignment does not change.
            RaisePropertyChanged(nameof(VerticalAlignment));
            RaisePropertyChanged(nameof(HorizontalAlignment));
            AlignmentChanged?.Invoke(this, args);
        }
    }
}
