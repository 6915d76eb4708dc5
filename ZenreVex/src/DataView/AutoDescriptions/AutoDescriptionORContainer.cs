/*
 * An Expander that, each time it opens, asks its enclosing window to pin itself when that window
 * supports pinning.
 */
using System; using System.Collections; using System.Collections.Generic; using System.Diagnostics;
using System.Linq; using System.Runtime.CompilerServices; using System.Runtime.InteropServices; using System.Text;
using System.Threading.Tasks; using System.Windows; using System.Windows.Input; using System.Windows.Controls.Primitives;
using System.Windows.Data; using System.Windows.Media; using System.Windows.Media.Imaging; using System.Windows.Controls;
using ZenreVex.Common;
using Common;

namespace ZenreVex.DataView.AutoDescriptions
{
    public class AutoDescriptionORContainer : Expander
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnExpanded()
        {
            base.OnExpanded();
            // This guard stops pinning while the control is not loaded, for example when
            // PackIntoAutoDescriptionORContainer creates it with isExpanded set to true.
            if (IsLoaded)
            {
                var parentWindow = this.FindParentWindow();
                if (parentWindow != null)
                {
                    PinableWindowHelper.PinIfPinable(parentWindow);
                }
            }
        }
    }
}
