using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The filter editor as a dialog: OK saves the filter (its file, then MultiEntitySaved&lt;Filter&gt;)
    /// and gives it back; Cancel gives null and leaves the filter as it was.
    /// </summary>
    public class FilterEditorService : IMultiEntityEditorService<Filter>
    {
        public Filter ShowEditorDialog(Filter filter)
        {
            return new FilterEditorWindow(filter).ShowDialog() == true ? Save(filter) : null;
        }

        public Filter Save(Filter filter)
        {
            return filter.SaveEntity();
        }
    }
}
