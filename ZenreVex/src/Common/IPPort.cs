using System;
using System.Net;

namespace ZenreVex.Common
{
    /// <summary>
    /// An IP address and port; equal address and port make equal values. An IPEndPoint converts to
    /// it implicitly.
    /// </summary>
    public class IPPort : IEquatable<IPPort>
    {
        public IPAddress Ip;
        public int Port;

        public IPPort(IPAddress ip, int port)
        {
            Ip = ip;
            Port = port;
        }

        public IPPort(IPEndPoint endPoint) : this(endPoint.Address, endPoint.Port)
        {
        }

        public static implicit operator IPPort(IPEndPoint endPoint) => new IPPort(endPoint);

        public bool Equals(IPPort other) => other != null && Port == other.Port && Equals(Ip, other.Ip);

        public override bool Equals(object obj) => Equals(obj as IPPort);

        public override int GetHashCode() => (Ip?.GetHashCode() ?? 0) * 397 ^ Port;

        public override string ToString() => $"{Ip}:{Port}";
    }
}
