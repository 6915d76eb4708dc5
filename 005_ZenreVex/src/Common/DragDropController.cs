using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Makes an element a drop target: a dragged DragInfo is offered to the element's DataContext,
    /// which takes it through its IDropReceiver interfaces (DragDropCastHelper).
    /// </summary>
    public static class DragDropController
    {
        public static readonly DependencyProperty IsDropTargetProperty =
            DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool), typeof(DragDropController), new PropertyMetadata(false, OnIsDropTargetChanged));

        public static void SetIsDropTarget(UIElement element, bool value) => element.SetValue(IsDropTargetProperty, value);

        private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            element.AllowDrop = (bool)e.NewValue;
            element.DragOver -= OnDragOver;
            element.Drop -= OnDrop;
            if ((bool)e.NewValue)
            {
                element.DragOver += OnDragOver;
                element.Drop += OnDrop;
            }
        }

        private static void OnDragOver(object sender, DragEventArgs e)
        {
            var dragInfo = e.Data.GetData(typeof(DragInfo)) as DragInfo;
            object target = (sender as FrameworkElement)?.DataContext;
            e.Effects = dragInfo != null && target != null && DragDropCastHelper.CanDrop(target, dragInfo) ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = true;
        }

        private static void OnDrop(object sender, DragEventArgs e)
        {
            var dragInfo = e.Data.GetData(typeof(DragInfo)) as DragInfo;
            object target = (sender as FrameworkElement)?.DataContext;
            if (dragInfo != null && target != null && DragDropCastHelper.CanDrop(target, dragInfo))
            {
                DragDropCastHelper.Drop(target, dragInfo);
                e.Handled = true;
            }
        }
    }
}
