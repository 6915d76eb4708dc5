using System.Windows;
using System.Windows.Media;

namespace Common
{
    public static class HudInExtensions
    {
        /// <summary>The nearest ancestor of type T in the visual tree (the logical one where there is no visual parent); null when none.</summary>
        public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            var parent = child is Visual ? VisualTreeHelper.GetParent(child) ?? LogicalTreeHelper.GetParent(child) : LogicalTreeHelper.GetParent(child);
            return parent == null ? null : parent as T ?? parent.FindParent<T>();
        }
    }
}
