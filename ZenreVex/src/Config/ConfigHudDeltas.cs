using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// Where the user dragged the HUD's elements: one shift (a fraction of the table's size) per room,
    /// table size, seat and element.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigHudDeltas : SingleFileObject<ConfigHudDeltas>
    {
        private static ConfigHudDeltas instance;

        [ProtoMember(1)]
        public List<HudDelta> Deltas = new List<HudDelta>();

        public static ConfigHudDeltas I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigHudDeltas().Load()); }
    }

    [ProtoContract]
    public class HudDelta
    {
        [ProtoMember(1)] public Rooms Room;
        [ProtoMember(2)] public int TableSize;
        [ProtoMember(3)] public int SeatNmb;
        [ProtoMember(9)] public Guid IdInPage;
        [ProtoMember(5)] public bool IsShowdown;
        [ProtoMember(6)] public bool IsReplayer;
        [ProtoMember(7)] public double X;
        [ProtoMember(8)] public double Y;
    }
}
