using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// A side panel of the editor window with a header above its content.
    /// </summary>
    public class CollapsableHeaderedPanel : HeaderedContentControl
    {
    }
}
