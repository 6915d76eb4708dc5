using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.MVVM.ViewModels;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Text of a stats-table cell: the text (edited in place, undoable), its alignment and font.
    /// </summary>
    public class TextCellContentViewModel : ViewModelBase<TextCellContent>, IHasAlignment, IHasTemplatableFontOptionsViewModel, IHasIsDefault
    {
        private readonly UndoRedoManager undoRedoManager;
        private bool isSettingModel;
        private string text;
        private bool isInEditMode;
        private string editableCharBuf;
        private HorizontalAlignment horizontalAlignment;
        private VerticalAlignment verticalAlignment;
        private FontOptionsViewModel fontOptions;

        /// <summary>
        /// The model is loaded here only when setModel is true. Otherwise Text, the alignments and
        /// FontOptions stay unset, with FontOptions null, until SetModel is called.
        /// </summary>
        public TextCellContentViewModel(TextCellContent model, UndoRedoManager undoRedoManager, object parent, bool setModel)
            : base(model, false, parent)
        {
            this.undoRedoManager = undoRedoManager;
            if (setModel)
            {
                SetModel(model);
            }
        }

        public string Text
        {
            get { return text; }
            set
            {
                // Assigning an equal value pushes no undo step and raises no change.
                if (text == value)
                {
                    return;
                }

                // The old text is captured before it is overwritten. Undo puts it back through
                // this same setter.
                string textBuf = text;
                // Loading a model is not an edit, so no undo entry is pushed while SetModel runs.
                // A null manager also records nothing.
                if (!isSettingModel)
                {
                    undoRedoManager?.Push(new UndoRedoOperation<TextCellContentViewModel>(x => x.Text = textBuf), this, "TextCellContent.Text");
                }

                text = value;
                RaisePropertyChanged(nameof(Text));
            }
        }

        public bool IsInEditMode
        {
            get { return isInEditMode; }
            set
            {
                isInEditMode = value;
                RaisePropertyChanged(nameof(IsInEditMode));
            }
        }

        /// <summary>
        /// The character typed on a selected cell that opened the editor; the editor appends it.
        /// </summary>
        public string EditableCharBuf
        {
            get { return editableCharBuf; }
            set
            {
                editableCharBuf = value;
                RaisePropertyChanged(nameof(EditableCharBuf));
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

        public override void SetModel(TextCellContent model)
        {
            // isSettingModel must stay true across the Text assignment below, or loading the model
            // would be pushed as an undoable edit.
            isSettingModel = true;
            Model = model;
            Text = model.Text;
            HorizontalAlignment = model.HorizontalAlignment;
            VerticalAlignment = model.VerticalAlignment;
            // A model without font options gets the defaults, so FontOptions is never null after a
            // load.
            FontOptions = new FontOptionsViewModel(model.FontOptions ?? Common.FontOptions.Default, this);
            isSettingModel = false;
        }

        /// <summary>
        /// Writes into the passed model and returns that same object. FontOptions must already have
        /// been set by SetModel.
        /// </summary>
        public override TextCellContent GetModel(TextCellContent model)
        {
            model.Text = Text;
            model.HorizontalAlignment = HorizontalAlignment;
            model.VerticalAlignment = VerticalAlignment;
            model.FontOptions = FontOptions.GetModel();
            return model;
        }

        /// <summary>
        /// Blank text is the content of an untouched cell.
        /// </summary>
        public bool IsDefault()
        {
            // Null, empty and whitespace-only text all count as default.
            return string.IsNullOrWhiteSpace(Text);
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
