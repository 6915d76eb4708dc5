using System;
using System.Net;
using JalriVo;
using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Services
{
    /// <summary>
    /// Both endpoints of one direction of a captured connection; equal endpoints make equal keys.
    /// </summary>
    [ProtoContract]
    public class SourceDestination : IEquatable<SourceDestination>
    {
        /// <summary>
        /// Addresses are kept as text so the key serialises and compares without IPAddress.
        /// </summary>
        [ProtoMember(1)]
        public string IPSource;
        [ProtoMember(2)]
        public int PortSource;
        [ProtoMember(3)]
        public string IPDestination;
        [ProtoMember(4)]
        public int PortDestination;

        /// <summary>
        /// Used by the protobuf deserialiser, which needs a parameterless constructor.
        /// </summary>
        private SourceDestination()
        {
        }

        public SourceDestination(IPAddress ipSource, int portSource, IPAddress ipDestination, int portDestination)
        {
            IPSource = ipSource.ToString();
            PortSource = portSource;
            IPDestination = ipDestination.ToString();
            PortDestination = portDestination;
        }

        public static SourceDestination FromPacketReceivedArgs(PacketReceivedEventArgs e)
        {
            // Source and destination keep their order, so the two directions of one connection
            // give two different keys.
            return new SourceDestination(e.IPSource, e.Source.Port, e.IPDestination, e.Destination.Port);
        }

        /// <summary>
        /// All four fields must match, with ordinal string comparison. Returns false for null.
        /// </summary>
        public bool Equals(SourceDestination other)
        {
            return other != null && IPSource == other.IPSource && PortSource == other.PortSource
                && IPDestination == other.IPDestination && PortDestination == other.PortDestination;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SourceDestination);
        }

        /// <summary>
        /// Uses the same four fields as Equals. A null address hashes as 0, and unchecked lets the
        /// multiplications wrap instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = IPSource?.GetHashCode() ?? 0;
                hash = hash * 397 ^ PortSource;
                hash = hash * 397 ^ (IPDestination?.GetHashCode() ?? 0);
                return hash * 397 ^ PortDestination;
            }
        }

        public override string ToString()
        {
            return $"{IPSource}:{PortSource}->{IPDestination}:{PortDestination}";
        }
    }
}
