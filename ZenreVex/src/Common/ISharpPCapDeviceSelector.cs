using System.Collections.Generic;
using SharpPcap;

namespace ZenreVex.Common
{
    /// <summary>
    /// Picks, among the system's capture devices, those that carry the traffic to capture.
    /// </summary>
    public interface ISharpPCapDeviceSelector
    {
        IEnumerable<ILiveDevice> SelectDevices(IEnumerable<ILiveDevice> devices);
    }
}
