/*
 * Holds a thumb's index and raises a change notification for Index on each set, even when the
 * value stays the same.
 */
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.PopupHudEditor
{
    public class StatsTableThumbViewModel : ObservableObject
    {
        private int index;

        public int Index
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => index;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                index = value;
                RaisePropertyChanged(nameof(Index));
            }
        }
    }
}
