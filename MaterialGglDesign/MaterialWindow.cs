using System.Windows;

namespace MaterialGglDesign
{
    /// <summary>
    /// The program's window base (the root of MainWindow.xaml, the editors' windows). It keeps the system frame and
    /// draws no shadow of its own around the client area.
    /// </summary>
    public class MaterialWindow : Window
    {
        /// <summary>
        /// What the window's shadow adds around its content, to subtract from a measured window area (the HUD over the
        /// replayer): nothing, as no shadow is drawn.
        /// </summary>
        public static readonly Thickness ShadowMarginShift = new Thickness(0);
    }
}
