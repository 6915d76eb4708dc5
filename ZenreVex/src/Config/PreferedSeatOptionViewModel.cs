using Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// Bindable copy of a PreferedSeatOption; -1 means not set.
    /// </summary>
    public class PreferedSeatOptionViewModel : ViewModelBase<PreferedSeatOption>
    {
        private int tableSize;
        private int preferedSeat;

        public PreferedSeatOptionViewModel(PreferedSeatOption model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        public int TableSize
        {
            get { return tableSize; }
            set { tableSize = value; RaisePropertyChanged(nameof(TableSize)); }
        }

        public int PreferedSeat
        {
            get { return preferedSeat; }
            set { preferedSeat = value; RaisePropertyChanged(nameof(PreferedSeat)); }
        }

        public override void SetModel(PreferedSeatOption model)
        {
            base.SetModel(model);
            TableSize = model.TableSize;
            PreferedSeat = model.PreferedSeat;
        }

        /// <summary>
        /// Copies both values back into the given model, which is returned.
        /// </summary>
        public override PreferedSeatOption GetModel(PreferedSeatOption model)
        {
            model.TableSize = TableSize;
            model.PreferedSeat = PreferedSeat;
            return model;
        }

        /// <summary>
        /// E.g. a TableSize of 6 gives "6 seats".
        /// </summary>
        public override string ToString() => TableSize + " seats";
    }
}
