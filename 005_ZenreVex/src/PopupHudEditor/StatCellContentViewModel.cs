using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.MVVM.ViewModels;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A cell showing the value of a stored statistic (a filter or a statistic expression): which
    /// one, its alignment and font.
    /// </summary>
    public class StatCellContentViewModel<T> : ViewModelBase<StatCellContent<T>>, IMultiEntityContainer<T>, IHasAlignment, IHasTemplatableFontOptionsViewModel
        where T : MultiEntity
    {
        private int entityId;
        private HorizontalAlignment horizontalAlignment;
        private VerticalAlignment verticalAlignment;
        private FontOptionsViewModel fontOptions;

        public StatCellContentViewModel(StatCellContent<T> model, UndoRedoManager undoRedoManager, object parent) : base(model, false, parent)
        {
            SetModel(model);
        }

        public int EntityId
        {
            get { return entityId; }
            set
            {
                entityId = value;
                RaisePropertyChanged(nameof(EntityId));
                RaisePropertyChanged(nameof(Entity));
            }
        }

        /// <summary>
        /// The shown statistic; null when it no longer exists.
        /// </summary>
        public T Entity => EntityId.GetEntity<T>();

        public HorizontalAlignment HorizontalAlignment
        {
            get { return horizontalAlignment; }
            set
            {
                horizontalAlignment = value;
                RaisePropertyChanged(nameof(HorizontalAlignment));
            }
        }

        public VerticalAlignment VerticalAlignment
        {
            get { return verticalAlignment; }
            set
            {
                verticalAlignment = value;
                RaisePropertyChanged(nameof(VerticalAlignment));
            }
        }

        public FontOptionsViewModel FontOptions
        {
            get { return fontOptions; }
            set
            {
                fontOptions = value;
                RaisePropertyChanged(nameof(FontOptions));
            }
        }

        public override void SetModel(StatCellContent<T> model)
        {
            Model = model;
            EntityId = model.EntityId;
            HorizontalAlignment = model.HorizontalAlignment;
            VerticalAlignment = model.VerticalAlignment;
            FontOptions = new FontOptionsViewModel(model.FontOptions ?? Common.FontOptions.Default, this);
        }

        public override StatCellContent<T> GetModel(StatCellContent<T> model)
        {
            model.EntityId = EntityId;
            model.HorizontalAlignment = HorizontalAlignment;
            model.VerticalAlignment = VerticalAlignment;
            model.FontOptions = FontOptions.GetModel();
            return model;
        }

        public override string ToString()
        {
            return Entity?.Name ?? EntityId.ToString();
        }
    }
}
