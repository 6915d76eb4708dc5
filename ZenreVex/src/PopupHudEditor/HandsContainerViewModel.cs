/*
 * Gives a HandsContainer model the base filter-container behaviour unchanged, passing every
 * constructor argument straight through.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class HandsContainerViewModel : FilterContainerViewModel<HandsContainer>
    {
        public HandsContainerViewModel(HandsContainer model, UndoRedoManager undoRedoManager, object parent) : base(model, undoRedoManager, parent)
        {
        }
    }
}
