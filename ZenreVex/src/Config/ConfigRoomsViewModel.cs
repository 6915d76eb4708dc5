using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// Bindable editor for ConfigRooms: every room with its hero name and a preferred seat per table
    /// size (2 to 10 seats, -1: none). GetModel keeps the rooms where something is set.
    /// </summary>
    public class ConfigRoomsViewModel : ConfigViewModelBase<ConfigRooms>
    {
        public ConfigRoomsViewModel(ConfigRooms model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        public Dictionary<Rooms, RoomOptionViewModel> Rooms { get; private set; }

        public override void SetModel(ConfigRooms model)
        {
            base.SetModel(model);
            Rooms = RoomsHelper.AllRooms.ToDictionary(x => x, x => new RoomOptionViewModel(model.GetRoomOption(x) ?? new RoomOption { Room = x }, true, this));
        }

        public override ConfigRooms GetModel(ConfigRooms model)
        {
            model.RoomOptions = Rooms.Values.Select(x => x.GetModel(new RoomOption { Room = x.Model.Room }))
                .Where(x => !string.IsNullOrEmpty(x.Heroname) || x.PreferedSeats.Count > 0).ToList();
            return model;
        }
    }

    /// <summary>
    /// Bindable copy of a RoomOption; the seats of the table sizes it lacks start at -1 and only the
    /// set ones are written back.
    /// </summary>
    public class RoomOptionViewModel : global::Common.ViewModelBase<RoomOption>
    {
        private string heroname;

        public RoomOptionViewModel(RoomOption model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        public string Heroname
        {
            get { return heroname; }
            set { heroname = value; RaisePropertyChanged(nameof(Heroname)); }
        }

        public List<PreferedSeatOptionViewModel> PreferedSeats { get; private set; }

        public override void SetModel(RoomOption model)
        {
            base.SetModel(model);
            Heroname = model.Heroname;
            PreferedSeats = model.PreferedSeats
                .Concat(Enumerable.Range(2, 9).Where(x => model.PreferedSeats.All(seat => seat.TableSize != x)).Select(x => new PreferedSeatOption { TableSize = x }))
                .OrderBy(x => x.TableSize).Select(x => new PreferedSeatOptionViewModel(x, true, this)).ToList();
        }

        public override RoomOption GetModel(RoomOption model)
        {
            model.Heroname = Heroname;
            model.PreferedSeats = PreferedSeats.Where(x => x.PreferedSeat != -1).Select(x => x.GetModel(new PreferedSeatOption())).ToList();
            return model;
        }
    }
}
