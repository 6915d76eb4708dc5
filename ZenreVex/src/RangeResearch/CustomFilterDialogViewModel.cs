using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.RangeResearch
{
    public class CustomFilterDialogViewModel : CustomEntityDialogViewModel<Filter>
    {
        public CustomFilterDialogViewModel(Filter entity) : base(entity)
        {
        }

        /// <summary>
        /// Filters open in the multi-entity editor service, unlike popups.
        /// </summary>
        protected override Filter ShowEditor(Filter entity) => Workflow.Get<IMultiEntityEditorService<Filter>>().ShowEditorDialog(entity);
    }
}
