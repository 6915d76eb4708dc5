using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A value of a cell (background, border) that is either set on the spot or taken from a
    /// stored template. Value is the view model of the value in use.
    /// </summary>
    public class TemplatableViewModel<TM, TVm> : ViewModelBase<Templatable<TM>>
        where TM : class
        where TVm : ViewModelBase<TM>
    {
        private readonly Func<TM, TVm> createValue;
        private readonly UndoRedoManager undoRedoManager;
        private TVm value;
        private int templateId;

        public TemplatableViewModel(Templatable<TM> model, Func<TM, TVm> createValue, UndoRedoManager undoRedoManager, object parent)
            : base(model, false, parent)
        {
            this.createValue = createValue;
            this.undoRedoManager = undoRedoManager;
            SetModel(model);
        }

        public TVm Value
        {
            get { return value; }
            private set
            {
                this.value = value;
                RaisePropertyChanged(nameof(Value));
            }
        }

        /// <summary>
        /// The template in use; 0: the value is set on the spot.
        /// </summary>
        public int TemplateId
        {
            get { return templateId; }
            private set
            {
                templateId = value;
                RaisePropertyChanged(nameof(TemplateId));
            }
        }

        public override void SetModel(Templatable<TM> model)
        {
            Model = model;
            TemplateId = model.TemplateId;
            Value = createValue(model.TemplateId == 0 ? model.CustomValue : GetTemplateValue(model.TemplateId));
        }

        public override Templatable<TM> GetModel(Templatable<TM> model)
        {
            return TemplateId != 0 ? new Templatable<TM> { TemplateId = TemplateId } : new Templatable<TM>(Value.GetModel());
        }

        /// <summary>
        /// The value in use (the template's value for a templated one).
        /// </summary>
        public new TM GetModel()
        {
            return Value.GetModel();
        }

        /// <summary>
        /// Sets the value on the spot (drops the template).
        /// </summary>
        public void SetModel(TM customValue)
        {
            TemplateId = 0;
            Value = createValue(customValue);
        }

        /// <summary>
        /// The model to save, or null for a default value set on the spot (nothing to save).
        /// </summary>
        public Templatable<TM> GetModelOrNull()
        {
            if (TemplateId == 0 && Value.GetModel() is IHasIsDefault hasIsDefault && hasIsDefault.IsDefault())
            {
                return null;
            }

            return GetModel(Model);
        }

        /// <summary>
        /// Sets the custom value, or the template when no custom value is given; undoable.
        /// </summary>
        public void SetValuesUndoable(TM customValue, Template<TM> template)
        {
            Templatable<TM> modelBuf = GetModel(Model).CloneByProto();
            undoRedoManager?.Push(new UndoRedoOperation<TemplatableViewModel<TM, TVm>>(x => x.SetModelUndoable(modelBuf)), this, "Templatable.SetValues");

            if (customValue != null)
            {
                SetModel(customValue.CloneByProto());
            }
            else if (template != null)
            {
                TemplateId = template.Id;
                Value = createValue(template.Value.CloneByProto());
            }
        }

        private void SetModelUndoable(Templatable<TM> model)
        {
            Templatable<TM> modelBuf = GetModel(Model).CloneByProto();
            undoRedoManager?.Push(new UndoRedoOperation<TemplatableViewModel<TM, TVm>>(x => x.SetModelUndoable(modelBuf)), this, "Templatable.SetModel");
            SetModel(model);
        }

        private static TM GetTemplateValue(int id)
        {
            if (typeof(TM) == typeof(CellBackground))
            {
                return new CellBackground { Background = id.GetEntityOrThrow<TemplatedBackground>().Background } as TM;
            }

            return id.GetEntityOrThrow<TemplatedBorder>().BorderOptions.CloneByProto() as TM;
        }
    }
}
