using System;
using System.Net;

namespace JalriVo
{
    /// <summary>
    /// One captured TCP packet: its two endpoints and its sequence number.
    /// </summary>
    public class PacketReceivedEventArgs : EventArgs
    {
        public IPEndPoint Source;
        public IPEndPoint Destination;
        public uint SequenceNumber;

        public IPAddress IPSource => Source.Address;
        public IPAddress IPDestination => Destination.Address;
    }
}
