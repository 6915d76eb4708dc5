using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Common.RoomsDialog
{
    /// <summary>
    /// One check box per room, ticked for the rooms of the model; GetModel gives the ticked rooms
    /// and WasSelectionChanged tells whether any box was changed since.
    /// </summary>
    public class RoomsDialogViewModel : ViewModelBase<List<Rooms>>
    {
        public RoomsDialogViewModel(List<Rooms> model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public List<RoomItemViewModel> Items { get; private set; } = new List<RoomItemViewModel>();

        public bool WasSelectionChanged { get; private set; }

        /// <summary>
        /// Items are rebuilt from all rooms, so a model room missing from RoomsHelper.AllRooms is
        /// dropped by GetModel. The flag is reset after building, so the initial ticks do not
        /// count.
        /// </summary>
        public override void SetModel(List<Rooms> model)
        {
            base.SetModel(model);
            Items = RoomsHelper.AllRooms.Select(x => new RoomItemViewModel(x, model.Contains(x))).ToList();
            // Any property change of an item marks the selection changed, even setting the same
            // value again.
            Items.ForEach(x => x.PropertyChanged += (s, e) => WasSelectionChanged = true);
            WasSelectionChanged = false;
            RaisePropertyChanged(nameof(Items));
        }

        /// <summary>
        /// The argument is ignored. The result is a new list, in AllRooms order.
        /// </summary>
        public override List<Rooms> GetModel(List<Rooms> model)
        {
            return Items.Where(x => x.IsSelected).Select(x => x.Room).ToList();
        }
    }

    public class RoomItemViewModel : ObservableObject
    {
        private bool isSelected;

        public RoomItemViewModel(Rooms room, bool isSelected)
        {
            Room = room;
            // The field is set directly, so the initial tick raises no PropertyChanged.
            this.isSelected = isSelected;
        }

        public Rooms Room { get; }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                RaisePropertyChanged();
            }
        }
    }
}
