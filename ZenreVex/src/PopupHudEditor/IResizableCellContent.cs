using System.Windows;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A cell content resized inside its cell: the bounds being dragged and the margin that
    /// places the content in the cell.
    /// </summary>
    public interface IResizableCellContent
    {
        Thickness ContainerMargin { get; }

        RectViewModel ResizingContainerBounds { get; }
    }
}
