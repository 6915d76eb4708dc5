using Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Follows the resize of a cell's content as the drag of the page item that holds the cell,
    /// found when the drag starts.
    /// </summary>
    public class CellContentDragObserver : IDragObserver
    {
        private readonly ViewModelBase content;
        private IDragObserver itemObserver;

        public CellContentDragObserver(ViewModelBase content)
        {
            this.content = content;
        }

        public void OnDragStarted()
        {
            StatPageItemViewModel item = content.FindParent<StatPageItemViewModel>();
            itemObserver = item != null ? new StatPageItemDragObserver(item) : null;
            itemObserver?.OnDragStarted();
        }

        public void OnDragDelta()
        {
            itemObserver?.OnDragDelta();
        }

        public void OnDragCompleted()
        {
            itemObserver?.OnDragCompleted();
        }
    }
}
