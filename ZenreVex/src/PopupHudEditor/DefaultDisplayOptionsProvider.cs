/*
 * Holds a display-options view model and a hidden flag. Only replacing DisplayOptions raises a
 * change notification.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.PopupHudEditor
{
    public class DefaultDisplayOptionsProvider : ObservableObject
    {
        private DisplayOptionsViewModel displayOptions;
        private bool isDisplayOptionsHidden;

        public DisplayOptionsViewModel DisplayOptions
        {
            get => displayOptions;
            set
            {
                displayOptions = value;
                RaisePropertyChanged(nameof(DisplayOptions));
            }
        }

        public bool IsDisplayOptionsHidden
        {
            get => isDisplayOptionsHidden;
            // Stores the flag without RaisePropertyChanged, so bound views learn of a new value
            // only when they read it again.
            set => isDisplayOptionsHidden = value;
        }
    }
}
