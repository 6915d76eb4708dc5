using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A cell showing a badge, and the popup opened from it when one is assigned.
    /// </summary>
    public class BadgeCellContentViewModel : ViewModelBase<BadgeCellContent>, IMultiEntityContainer<Badge>
    {
        private int entityId;

        public BadgeCellContentViewModel(BadgeCellContent model, bool setModel, object parent) : base(model, setModel, parent)
        {
        }

        public int EntityId
        {
            get { return entityId; }
            set
            {
                entityId = value;
                RaisePropertyChanged(nameof(EntityId));
                // Badge is derived from EntityId, so the view must refresh it too.
                RaisePropertyChanged(nameof(Badge));
            }
        }

        /// <summary>
        /// Looked up again on each read, not cached.
        /// </summary>
        public Badge Badge => EntityId.GetEntity<Badge>();

        public override void SetModel(BadgeCellContent model)
        {
            Model = model;
            EntityId = model.EntityId;
        }

        public override BadgeCellContent GetModel(BadgeCellContent model)
        {
            model.EntityId = EntityId;
            return model;
        }

        public override string ToString()
        {
            // Falls back to the number when no badge is found, e.g. "42".
            return Badge?.Name ?? EntityId.ToString();
        }
    }
}
