using System.Windows.Controls;

namespace ZenreVex.DataView.Controls
{
    /// <summary>A button that shows an image (its Content) as an icon.</summary>
    public class ImageIcon : Button
    {
    }
}
