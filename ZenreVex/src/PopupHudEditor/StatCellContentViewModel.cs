using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.MVVM.ViewModels;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A cell showing the value of a stored statistic (a filter or a statistic expression).
    /// </summary>
    public class StatCellContentViewModel<T> : StatCellContentViewModelBase<StatCellContent<T>>, IMultiEntityContainer<T>
        where T : MultiEntity
    {
        public StatCellContentViewModel(StatCellContent<T> model, UndoRedoManager undoRedoManager, object parent) : base(model, parent)
        {
        }

        /// <summary>
        /// The shown statistic; null when it no longer exists.
        /// </summary>
        public T Entity => EntityId.GetEntity<T>();

        public override string ToString()
        {
            // Falls back to the id when the entity is missing.
            return Entity?.Name ?? EntityId.ToString();
        }
    }

    /// <summary>
    /// A cell showing the value of a stat (EntityId): which one, its alignment and font.
    /// </summary>
    public abstract class StatCellContentViewModelBase<TModel> : ViewModelBase<TModel>, IHasAlignment, IHasTemplatableFontOptionsViewModel
        where TModel : StatCellContent
    {
        private int entityId;
        private HorizontalAlignment horizontalAlignment;
        private VerticalAlignment verticalAlignment;
        private FontOptionsViewModel fontOptions;

        /// <summary>
        /// false keeps the base from loading the model; SetModel below does it.
        /// </summary>
        protected StatCellContentViewModelBase(TModel model, object parent) : base(model, false, parent)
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
                // Entity is declared in the derived class, hence the string. Renaming it there
                // silently stops this refresh.
                RaisePropertyChanged("Entity");
            }
        }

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

        public override void SetModel(TModel model)
        {
            Model = model;
            EntityId = model.EntityId;
            HorizontalAlignment = model.HorizontalAlignment;
            VerticalAlignment = model.VerticalAlignment;
            // A model without font options gets the defaults, so FontOptions is set after every
            // load.
            FontOptions = new FontOptionsViewModel(model.FontOptions ?? Common.FontOptions.Default, this);
        }

        public override TModel GetModel(TModel model)
        {
            model.EntityId = EntityId;
            model.HorizontalAlignment = HorizontalAlignment;
            model.VerticalAlignment = VerticalAlignment;
            // Writes font options back even when they were defaulted on load.
            model.FontOptions = FontOptions.GetModel();
            return model;
        }
    }
}
