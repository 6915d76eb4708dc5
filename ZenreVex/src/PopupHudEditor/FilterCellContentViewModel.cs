/*
 * A stats table cell view model for a filter's value, exposing its EntityId as FilterId so
 * IFilterContainer code can read and re-point it.
 */
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A cell showing the value of a filter.
    /// </summary>
    public class FilterCellContentViewModel : StatCellContentViewModel<Filter>, IFilterContainer
    {
        public FilterCellContentViewModel(StatCellContent<Filter> model, UndoRedoManager undoRedoManager, object parent) : base(model, undoRedoManager, parent)
        {
        }

        /// <summary>
        /// Reads and writes EntityId itself, so no second id is stored.
        /// </summary>
        public int FilterId
        {
            get { return EntityId; }
            set { EntityId = value; }
        }
    }
}
