/*
 * A Grid subtype with no added members or behavior.
 */
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public class PreflopDiagramForegroundView : Grid
    { }
}
