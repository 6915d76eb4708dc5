/*
 * Stores a cell number and a 16-bit mask, both serialized with protobuf, whose top bit is a flag
 * and whose count is read and updated through BitHelper.
 */
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class PreflopCellHandCountData
    {
        [ProtoMember(1)] public byte CellNmb;

        [ProtoMember(2)] public short HandsCountMask;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PreflopCellHandCountData()
        {
        }

        public bool StoresRaiseCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The short widens to int with sign extension, so shifting by 15 gives 0 or -1;
                // this is true exactly when bit 15 is set.
                return (HandsCountMask >> 15) != 0;
            }
        }

        public int HandsCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return BitHelper.GetBits(HandsCountMask, 15, 0);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void IncrementHandsCount()
        {
            // Passes the same 15, 0 arguments as HandsCount.
            HandsCountMask = (short) BitHelper.SetBits(HandsCountMask, HandsCount + 1, 15, 0);
        }
    }
}
