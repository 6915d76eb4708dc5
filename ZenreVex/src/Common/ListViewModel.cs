/*
 * Shows a list of models as an observable collection of view models, one per item, each created
 * with this list as its parent. SetModel rebuilds the collection. Add and Remove change it and
 * push their inverse on the undo manager when there is one; the pushed action calls Remove or
 * Insert, which pushes the opposite step in turn. GetModel ignores its argument and builds a new
 * list from the items' models.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// A list of models shown as one view model per item. Add and Remove record their inverse on
    /// the undo manager; GetModel returns a new list of the items' models in the shown order.
    /// </summary>
    public class ListViewModel<TM, TVM> : ViewModelBase<List<TM>> where TVM : ViewModelBase<TM>, new()
    {
        public ListViewModel(List<TM> models, UndoRedoManager undoRedoManager, object parent)
        {
            UndoRedoManager = undoRedoManager;
            Parent = parent;
            SetModel(models);
        }

        public UndoRedoManager UndoRedoManager { get; }

        public ObservableCollection<TVM> Items { get; } = new ObservableCollection<TVM>();

        public override void SetModel(List<TM> model)
        {
            Model = model;
            Items.Clear();
            // A null model gives an empty collection, while Model stays null.
            foreach (TM item in model ?? new List<TM>())
            {
                Items.Add(CreateItem(item));
            }
        }

        public override List<TM> GetModel(List<TM> model)
        {
            return Items.Select(x => x.GetModel()).ToList();
        }

        public void Add(TM model)
        {
            Insert(Items.Count, CreateItem(model));
        }

        public void Remove(TVM item)
        {
            int index = Items.IndexOf(item);
            // An item not in the collection is ignored and records no undo step.
            if (index < 0)
            {
                return;
            }

            Items.RemoveAt(index);
            // The index is captured, so undoing puts the item back where it was: removing the item
            // at 2 of 5 reinserts it at 2.
            UndoRedoManager?.Push(x => x.Insert(index, item), this, "Remove item");
        }

        private void Insert(int index, TVM item)
        {
            Items.Insert(index, item);
            UndoRedoManager?.Push(x => x.Remove(item), this, "Add item");
        }

        private TVM CreateItem(TM model)
        {
            var item = new TVM { Parent = this };
            item.SetModel(model);
            return item;
        }
    }
}
