using PacketDotNet;

namespace ZenreVex.Common
{
    /// <summary>
    /// Tells which captured TCP packets the capture passes on.
    /// </summary>
    public interface ITcpPacketFilter
    {
        bool Proceed(TcpPacket packet);
    }
}
