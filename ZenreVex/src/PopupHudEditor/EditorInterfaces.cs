using System;
using System.Windows;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Told by the view when a drag of its element starts, moves and ends.
    /// </summary>
    public interface IDragObserver
    {
        void OnDragStarted();

        void OnDragDelta();

        void OnDragCompleted();
    }

    /// <summary>
    /// A view model moved or resized by the thumbs of its view.
    /// </summary>
    public interface IDragObserverViewModel
    {
        void OnDragStarted(double actualWidth, double actualHeight);

        void OnDragDelta(double shiftX, double shiftY, HorizontalAlignment thumbHorizontalAlignment, VerticalAlignment thumbVerticalAlightment);

        void OnDragCompleted();
    }

    public interface ISelectable<T>
    {
        event Action<T> Selected;

        event Action<T> Unselected;

        void Select();
    }

    public interface IFocusable<T>
    {
        event Action<T> GotFocus;

        event Action<T> LostFocus;

        bool IsFocused { get; set; }
    }
}
