using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.Helpers.Range
{
    /// <summary>
    /// The named preflop hand groups of the action-profit settings.
    /// </summary>
    public class PreflopRangeGroupsListViewModel : ListViewModel<PreflopRangeGroup, PreflopRangeGroupViewModel>
    {
        public PreflopRangeGroupsListViewModel(List<PreflopRangeGroup> groups) : base(groups, new UndoRedoManager(), null)
        {
        }
    }

    /// <summary>
    /// A preflop hand group with its name edited; GetModel gives a new group with the same hands.
    /// </summary>
    public class PreflopRangeGroupViewModel : ViewModelBase<PreflopRangeGroup>
    {
        private string name;

        public string Name
        {
            get => name;
            set
            {
                name = value;
                RaisePropertyChanged();
            }
        }

        public override void SetModel(PreflopRangeGroup model)
        {
            base.SetModel(model);
            Name = model.Name;
        }

        public override PreflopRangeGroup GetModel(PreflopRangeGroup model)
        {
            return new PreflopRangeGroup { Name = Name, PreflopRange = (bool[])model.PreflopRange?.Clone() };
        }
    }
}
