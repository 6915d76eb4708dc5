using System.Windows;
using System.Windows.Input;

namespace ZenreVex.Common
{
    /// <summary>
    /// Makes an element a drop target: a dragged DragInfo is offered to the element's DataContext,
    /// which takes it through its IDropReceiver interfaces (DragDropCastHelper). A drag source
    /// starts a drag of its DataContext (a filter, expression stat or badge of the editor's lists)
    /// when the mouse moves with the left button down.
    /// </summary>
    public static class DragDropController
    {
        public static readonly DependencyProperty IsDropTargetProperty =
            DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool), typeof(DragDropController), new PropertyMetadata(false, OnIsDropTargetChanged));

        public static readonly DependencyProperty IsDragSourceProperty =
            DependencyProperty.RegisterAttached("IsDragSource", typeof(bool), typeof(DragDropController), new PropertyMetadata(false, OnIsDragSourceChanged));

        public static bool GetIsDropTarget(UIElement element) => (bool)element.GetValue(IsDropTargetProperty);

        public static void SetIsDropTarget(UIElement element, bool value) => element.SetValue(IsDropTargetProperty, value);

        public static bool GetIsDragSource(UIElement element) => (bool)element.GetValue(IsDragSourceProperty);

        public static void SetIsDragSource(UIElement element, bool value) => element.SetValue(IsDragSourceProperty, value);

        /// <summary>
        /// The cast throws for an element that is not a UIElement. Removing before adding keeps a
        /// single subscription.
        /// </summary>
        private static void OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            element.MouseMove -= OnDragSourceMouseMove;
            if ((bool)e.NewValue)
                element.MouseMove += OnDragSourceMouseMove;
        }

        /// <summary>
        /// Every mouse move with the left button down starts a drag. The payload is a DragInfo
        /// holding the DataContext, stored under the DragInfo type. An element without a
        /// DataContext never starts one.
        /// </summary>
        private static void OnDragSourceMouseMove(object sender, MouseEventArgs e)
        {
            object data = (sender as FrameworkElement)?.DataContext;
            if (e.LeftButton == MouseButtonState.Pressed && data != null)
                DragDrop.DoDragDrop((DependencyObject)sender, new DataObject(typeof(DragInfo), new DragInfo().AddData(data)), DragDropEffects.Move);
        }

        private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            // AllowDrop follows the flag, so turning it off also stops the element taking any
            // drop.
            element.AllowDrop = (bool)e.NewValue;
            element.DragOver -= OnDragOver;
            element.Drop -= OnDrop;
            if ((bool)e.NewValue)
            {
                element.DragOver += OnDragOver;
                element.Drop += OnDrop;
            }
        }

        /// <summary>
        /// The effect is None when the data is not a DragInfo, the target has no DataContext, or
        /// the target cannot take it. Handled stops ancestors from changing the effect.
        /// </summary>
        private static void OnDragOver(object sender, DragEventArgs e)
        {
            var dragInfo = e.Data.GetData(typeof(DragInfo)) as DragInfo;
            object target = (sender as FrameworkElement)?.DataContext;
            e.Effects = dragInfo != null && target != null && DragDropCastHelper.CanDrop(target, dragInfo) ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = true;
        }

        /// <summary>
        /// The DragOver check is repeated, so Drop is reached only when CanDrop holds. Otherwise
        /// the event is left unhandled and routes on.
        /// </summary>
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
