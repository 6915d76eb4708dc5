using System.Diagnostics; using System;using System.Linq;using System.Text;using System.IO;using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
namespace ZenreVex.DataView.Services
{
    public partial class ExportPreflopRangeDialogView : UserControl
    {
    }
}
