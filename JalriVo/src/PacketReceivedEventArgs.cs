using System;
using System.Net;

namespace JalriVo
{
    /// <summary>
    /// One captured TCP packet: its two endpoints, its sequence number, its payload and when it was
    /// captured.
    /// </summary>
    public class PacketReceivedEventArgs : EventArgs
    {
        public IPEndPoint Source;
        public IPEndPoint Destination;
        public uint SequenceNumber;
        /// <summary>
        /// The TCP payload (no headers).
        /// </summary>
        public byte[] Data;
        public DateTime Date;

        public IPAddress IPSource => Source.Address;
        public IPAddress IPDestination => Destination.Address;
    }
}
