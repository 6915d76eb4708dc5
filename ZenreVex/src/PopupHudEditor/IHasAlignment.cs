using System.Windows;
using ZenreVex.MVVM.ViewModels;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell content aligned inside its cell.
    /// </summary>
    public interface IHasAlignment
    {
        HorizontalAlignment HorizontalAlignment { get; set; }

        VerticalAlignment VerticalAlignment { get; set; }
    }

    /// <summary>
    /// Cell content drawn with font options.
    /// </summary>
    public interface IHasFontOptionsViewModel
    {
        FontOptionsViewModel FontOptions { get; }
    }

    /// <summary>
    /// Cell content whose font options are part of a cell style (copied and applied with it).
    /// </summary>
    public interface IHasTemplatableFontOptionsViewModel : IHasFontOptionsViewModel
    {
    }
}
