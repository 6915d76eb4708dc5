using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// One action of an action row in the filter editor.
    /// </summary>
    public class ActionInFilterViewModel : ViewModelBase<ActionInFilter>, ISelectable
    {
        /// <summary>
        /// The model, the setModel flag and the row are passed unchanged to the base.
        /// </summary>
        public ActionInFilterViewModel(ActionInFilter model, bool setModel, ActionRowViewModel row)
            : base(model, setModel, row)
        {
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                // The change is raised on every set, even when the value is the same.
                RaisePropertyChanged(nameof(IsSelected));
            }
        }
    }
}
