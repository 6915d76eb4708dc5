using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// Per-room settings: the hero's nickname and the seat the hero prefers at each table size.
    /// </summary>
    [ProtoContract]
    [ViewModel(typeof(ConfigRoomsViewModel))]
    [Config, AutoView]
    public class ConfigRooms : SingleFileObject<ConfigRooms>
    {
        private static ConfigRooms instance;

        [ProtoMember(1)]
        public List<RoomOption> RoomOptions = new List<RoomOption>();

        public static ConfigRooms I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigRooms().Load()); }

        public RoomOption GetRoomOption(Rooms room) => RoomOptions.FirstOrDefault(x => x.Room == room);

        /// <summary>
        /// Null when no hero is set for the room.
        /// </summary>
        public string GetHeroname(Rooms room) => GetRoomOption(room)?.Heroname;

        /// <summary>
        /// The preferred seat set for the table size, -1 when none is set (as PreferedSeatOption).
        /// </summary>
        public int GetPreferedSeat(int tableSize, Rooms room)
        {
            return GetRoomOption(room)?.PreferedSeats.FirstOrDefault(x => x.TableSize == tableSize)?.PreferedSeat ?? -1;
        }

        /// <summary>
        /// How far the HUD's seats are turned to put the hero on the preferred seat: 0 without a hero
        /// or without a preferred seat for the table size.
        /// </summary>
        public int GetSeatsOffset(PlayerInHand hero, int tableSize, Rooms room)
        {
            int preferedSeat = GetPreferedSeat(tableSize, room);
            return hero == null || preferedSeat < 0 ? 0 : hero.SeatNmb - preferedSeat;
        }
    }

    [ProtoContract]
    public class RoomOption
    {
        [ProtoMember(1)]
        public Rooms Room;

        [ProtoMember(2)]
        public string Heroname;

        [ProtoMember(3)]
        public List<PreferedSeatOption> PreferedSeats = new List<PreferedSeatOption>();
    }
}
