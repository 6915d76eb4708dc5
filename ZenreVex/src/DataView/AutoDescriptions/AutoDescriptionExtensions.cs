/*
 * Supplies an extension method that wraps any UIElement in a new AutoDescriptionORContainer, so a
 * piece of UI becomes a collapsible section in one call.
 */
using System; using System.Collections; using System.Collections.Generic; using System.Diagnostics;
using System.Linq; using System.Runtime.InteropServices; using System.Text;
using System.Threading.Tasks; using System.Windows; using System.Windows.Input; using System.Windows.Controls.Primitives;
using System.Windows.Data; using System.Windows.Media; using System.Windows.Media.Imaging; using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView.AutoDescriptions
{
    public static class AutoDescriptionExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static AutoDescriptionORContainer PackIntoAutoDescriptionORContainer(this UIElement el,
         bool isExpanded = false)
        {
            // The element becomes the expander's content, and isExpanded defaults to false, so the
            // section starts collapsed unless the caller asks otherwise.
            return new AutoDescriptionORContainer {Content = el, IsExpanded = isExpanded};
        }
    }
}
