using System;
using JalriVo;
using ProtoBuf;

namespace ZenreVex.Common
{
    /// <summary>
    /// A captured packet as the traffic log keeps it; its connection is stored once per log file.
    /// </summary>
    [ProtoContract]
    public class PacketReceivedLogged
    {
        [ProtoMember(1)]
        public uint SequenceNumber;
        [ProtoMember(2)]
        public byte[] Data;
        [ProtoMember(3)]
        public DateTime Date;

        public static PacketReceivedLogged FromPacketReceivedEventArgs(PacketReceivedEventArgs e) => new PacketReceivedLogged
        {
            SequenceNumber = e.SequenceNumber,
            Data = e.Data,
            Date = e.Date
        };
    }
}
