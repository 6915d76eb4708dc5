using System.Collections.Generic;
using CalsaLia.PokerMasterCore.Services;
using ProtoBuf;
using ZenreVex.PokerMaster;

namespace ZenreVex.Common
{
    /// <summary>
    /// One traffic log file: the packets of one connection direction and the PokerMaster settings
    /// in force when they were captured.
    /// </summary>
    [ProtoContract]
    public class PacketsLogged
    {
        [ProtoMember(1)]
        public ConfigPokerMaster ConfigPokerMaster;
        [ProtoMember(2)]
        public SourceDestination SourceDestination;
        [ProtoMember(3)]
        public List<PacketReceivedLogged> Packets;
    }
}
