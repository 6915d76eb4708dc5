/*
 * Sums per-group counts kept as protobuf members: AddData adds another group into this one,
 * creating the next-action data only when needed, and Clone builds a copy by adding the source
 * into a new group with the same id.
 */
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A stat's cases, opportunities and action profit on the boards of one board group.
    /// </summary>
    [ProtoContract]
    public class BoardGroupStatData : ICloneable<BoardGroupStatData>
    {
        [ProtoMember(1)]
        public ushort BoardGroupId;
        [ProtoMember(2)]
        public int Cases;
        [ProtoMember(3)]
        public int Opportunites;
        [ProtoMember(4)]
        public double ActionProfit;
        /// <summary>
        /// May be null, since it is not initialized here; GetNextHerosActionsStatData returns it
        /// after creating it if needed.
        /// </summary>
        [ProtoMember(5)]
        public NextHerosActionsStatData NextHerosActionsStatData;

        public BoardGroupStatData()
        {
        }

        public BoardGroupStatData(ushort boardGroupId)
        {
            BoardGroupId = boardGroupId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NextHerosActionsStatData GetNextHerosActionsStatData()
        {
            // The first call stores a new empty set, so later calls return that same object.
            return NextHerosActionsStatData ?? (NextHerosActionsStatData = new NextHerosActionsStatData());
        }

        /// <summary>
        /// Adds the other group's counts into this one; the group id stays.
        /// </summary>
        public BoardGroupStatData AddData(BoardGroupStatData data)
        {
            Cases += data.Cases;
            Opportunites += data.Opportunites;
            ActionProfit += data.ActionProfit;
            // When the other group has no next-action data, none is created here.
            if (data.NextHerosActionsStatData != null)
                GetNextHerosActionsStatData().AddData(data.NextHerosActionsStatData);
            return this;
        }

        /// <summary>
        /// The clone starts with a null field, so AddData gives it its own next-action instance
        /// instead of sharing the source's.
        /// </summary>
        public BoardGroupStatData Clone() => new BoardGroupStatData(BoardGroupId).AddData(this);
    }
}
