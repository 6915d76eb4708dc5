using JalriVo;

namespace ZenreVex.Common
{
    /// <summary>
    /// Keeps the captured packets for a later look, when logging is on.
    /// </summary>
    public interface ITrafficLogger
    {
        void OnPacketReceived(PacketReceivedEventArgs e);

        void Save();
    }
}
