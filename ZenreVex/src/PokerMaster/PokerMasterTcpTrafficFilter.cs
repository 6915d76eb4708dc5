/*
 * Accepts captured TCP packets only when their source port is 9188; all others are rejected.
 */
using ZenreVex.Common;
using PacketDotNet;
using System.Runtime.CompilerServices;

namespace ZenreVex.PokerMaster
{
    public class PokerMasterTcpTrafficFilter : ITcpPacketFilter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Proceed(TcpPacket packet)
        {
            // Only the source port is checked, so packets sent to port 9188 return false.
            return packet.SourcePort == 9188;
        }
    }
}
