using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public partial class PopupViewModel
    {
        /// <summary>
        /// The tab history, the background picker and the commands exist before SetModel runs.
        /// </summary>
        public PopupViewModel(Popup model, object parent) : base(model, false, parent)
        {
            TabsUndoRedoManager = new UndoRedoManager();
            BackgroundColorPicker = new ColorPickerViewModel(model.Background);
            BackgroundColorPicker.SelectedColorChanged += SetBackground;
            InitCommands();
            SetModel(model);
            StatPages.ForEach(x =>
            {
                x.Selected += TabSelected;
                x.Unselected += TabUnselected;
            });
        }
    }
}
