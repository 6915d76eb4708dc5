using System.Windows.Controls;

namespace MaterialGglDesign
{
    /// <summary>
    /// The tab control of the program's look; tabs and content as a TabControl.
    /// </summary>
    public class MaterialTabControl : TabControl
    {
    }
}
