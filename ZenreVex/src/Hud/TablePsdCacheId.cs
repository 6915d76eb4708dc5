/*
 * Plain data holder pairing a native window handle with a zoom flag; instances compare by
 * reference, as equality isn't overridden.
 */
using System;

namespace ZenreVex.Hud
{
    public class TablePsdCacheId
    {
        public IntPtr TableHwnd;
        public bool IsZoom;
    }
}
