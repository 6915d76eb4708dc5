using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The action rows of one street. One empty row is always kept at the end for adding actions.
    /// </summary>
    public class StreetFilterOptionsViewModel : ViewModelBase
    {
        public StreetFilterOptionsViewModel()
        {
        }

        /// <summary>
        /// Loads the street's rows and the empty row after them.
        /// </summary>
        public StreetFilterOptionsViewModel(StreetFilterOptions model, UndoRedoManager undoRedoManager)
        {
            Model = model;
            foreach (var row in model.ActionRows)
            {
                Rows.Add(new ActionRowViewModel(row, undoRedoManager, this));
            }
            Rows.Add(new ActionRowViewModel(new ActionRow(), undoRedoManager, this));
            Rows[0].IsFirstInList = true;
        }

        public StreetFilterOptions Model { get; }

        /// <summary>
        /// Writes the rows that hold actions back into the model.
        /// </summary>
        public StreetFilterOptions GetModel()
        {
            Model.ActionRows = Rows.Where(x => x.Actions.Count != 0).Select(x => x.GetModel()).ToList();
            return Model;
        }

        public ObservableCollection<ActionRowViewModel> Rows { get; } = new ObservableCollection<ActionRowViewModel>();

        public override object GetModelBase()
        {
            return GetModel();
        }

        /// <summary>
        /// Called by a row when its actions change: appends an empty row when the last one got
        /// actions.
        /// </summary>
        public void OnChildRowItemsChanged(ActionRowViewModel row)
        {
            if (Rows.Count == 0 || Rows[Rows.Count - 1].Actions.Count != 0)
            {
                Rows.Add(new ActionRowViewModel(new ActionRow(), row.UndoRedoManager, this));
            }

            for (int i = 0; i < Rows.Count; i++)
            {
                Rows[i].IsFirstInList = i == 0;
            }
        }
    }
}
