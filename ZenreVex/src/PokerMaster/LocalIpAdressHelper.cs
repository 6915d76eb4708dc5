using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace ZenreVex.PokerMaster
{
    /// <summary>
    /// Tells whether an address belongs to this machine: a loopback address or one of its network
    /// interfaces' addresses, read once.
    /// </summary>
    public class LocalIpAdressHelper
    {
        private HashSet<IPAddress> _localAddresses;

        public bool IsLocal(IPAddress address)
        {
            if (IPAddress.IsLoopback(address))
                return true;

            if (_localAddresses == null)
                _localAddresses = new HashSet<IPAddress>(NetworkInterface.GetAllNetworkInterfaces()
                    .SelectMany(x => x.GetIPProperties().UnicastAddresses).Select(x => x.Address));

            return _localAddresses.Contains(address);
        }
    }
}
