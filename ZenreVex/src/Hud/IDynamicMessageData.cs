using System;

namespace ZenreVex.Hud
{
    /// <summary>
    /// One message that a poker client's helper sends about a hand being played.
    /// </summary>
    public interface IDynamicMessageData
    {
        DynamicMessageTypes Type { get; set; }
        long GameNumber { get; set; }
        IntPtr TableHwnd { get; set; }
        string OriginalMessage { get; set; }
    }
}
