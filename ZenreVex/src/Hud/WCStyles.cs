using System;

namespace ZenreVex.Hud
{
    /// <summary>Window styles (WS_*) of CreateWindowEx, from winuser.h.</summary>
    [Flags]
    public enum WCStyles : uint
    {
        WS_OVERLAPPED = 0x00000000u,
        WS_POPUP = 0x80000000u,
        WS_CHILD = 0x40000000u,
        WS_VISIBLE = 0x10000000u
    }
}
