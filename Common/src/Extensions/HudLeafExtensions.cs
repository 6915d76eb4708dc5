using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace Common
{
    public static class HudLeafExtensions
    {
        /// <summary>The window that holds the element; null when it is in none.</summary>
        public static Window FindParentWindow(this DependencyObject element) =>
            element == null ? null : element as Window ?? Window.GetWindow(element);

        /// <summary>Removes from the element's adorner layer every adorner of the given type on it.</summary>
        public static void RemoveAdornersByType(this UIElement element, Type adornerType)
        {
            var layer = AdornerLayer.GetAdornerLayer(element);
            var adorners = layer?.GetAdorners(element);
            if (adorners == null)
                return;
            foreach (var adorner in adorners.Where(x => x.GetType() == adornerType))
                layer.Remove(adorner);
        }
    }
}
