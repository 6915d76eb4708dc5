/*
 * Protobuf-serialized seat preference for a table size; both fields default to -1.
 */
using Common;
using ProtoBuf;
using ProtoBuf.Meta;

namespace ZenreVex.Config
{
    [ViewModel(typeof(PreferedSeatOptionViewModel))]
    [ProtoContract]
    public class PreferedSeatOption
    {
        /// <summary>
        /// Tag numbers identify fields on the wire, so changing them breaks stored data.
        /// </summary>
        [ProtoMember(1)]
        public int TableSize = -1;

        [ProtoMember(2)]
        public int PreferedSeat = -1;
    }
}
