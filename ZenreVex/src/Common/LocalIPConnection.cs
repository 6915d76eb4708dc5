namespace ZenreVex.Common
{
    /// <summary>
    /// One row of the system's TCP connection table: the local and the remote end, and the id of
    /// the process that owns the socket (0 when the system does not tell).
    /// </summary>
    public class LocalIPConnection
    {
        public IPPort LocalAddress;
        public IPPort OuterAddress;
        public int ProcessId;

        /// <summary>
        /// True when this socket is one end of the connection between the two endpoints, in either
        /// direction.
        /// </summary>
        public bool Connects(IPPort source, IPPort destination)
        {
            return LocalAddress.Equals(source) && OuterAddress.Equals(destination)
                   || LocalAddress.Equals(destination) && OuterAddress.Equals(source);
        }

        public override string ToString() => $"{LocalAddress} - {OuterAddress} pid {ProcessId}";
    }
}
