using ZenreVex.Common;
using SharpPcap;
using System.Runtime.CompilerServices;

namespace ZenreVex.PokerMaster
{
    public partial class PokerMasterTrafficDeviceSelector : ISharpPCapDeviceSelector
    {
    }
}
