/*
 * Declares an abstract hook that subclasses implement to build a WPF DataTemplate from a DragInfo.
 */
using System.Windows;

namespace ZenreVex.Common
{
    public abstract class AdornerTemplateConverter
    {
        public abstract DataTemplate Convert(DragInfo dragInfo);
    }
}
