namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Follows the drag of a page item: the dragged item is the selected one, and the page grows
    /// its working area as the item moves past its edges.
    /// </summary>
    public class StatPageItemDragObserver : IDragObserver
    {
        private readonly StatPageItemViewModel item;

        public StatPageItemDragObserver(StatPageItemViewModel item)
        {
            this.item = item;
        }

        public void OnDragStarted()
        {
            item.Select();
        }

        public void OnDragDelta()
        {
            (item.Parent as StatPageViewModel)?.UpdateWorkingAreaSize();
        }

        public void OnDragCompleted()
        {
            (item.Parent as StatPageViewModel)?.UpdateWorkingAreaSize();
        }
    }
}
