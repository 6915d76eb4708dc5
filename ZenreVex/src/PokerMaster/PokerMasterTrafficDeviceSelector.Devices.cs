using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using SharpPcap;
using SharpPcap.LibPcap;

namespace ZenreVex.PokerMaster
{
    public partial class PokerMasterTrafficDeviceSelector
    {
        /// <summary>
        /// The emulator reaches the PokerMaster server through the host's network, so every
        /// non-loopback device with an IPv4 address is captured; the TCP filter then keeps the
        /// server's packets.
        /// </summary>
        public IEnumerable<ILiveDevice> SelectDevices(IEnumerable<ILiveDevice> devices)
        {
            return devices.OfType<LibPcapLiveDevice>()
                .Where(x => !x.Loopback && x.Addresses.Any(a => a.Addr?.ipAddress?.AddressFamily == AddressFamily.InterNetwork));
        }
    }
}
