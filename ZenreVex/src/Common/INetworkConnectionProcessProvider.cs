using System.Net;

namespace ZenreVex.Common
{
    /// <summary>
    /// Finds the local process that owns a captured connection.
    /// </summary>
    public interface INetworkConnectionProcessProvider
    {
        int GetProcessId(IPEndPoint source, IPEndPoint destination);

        void RemoveFromCache(int processId);
    }
}
