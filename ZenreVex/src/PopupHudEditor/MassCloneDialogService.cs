/*
 * Builds a mass-clone dialog from the given filters and shows it modally, returning the result
 * that DialogService produces.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Service for displaying dialog for mass clone.
    /// </summary>
    public class MassCloneDialogService : IMassCloneDialogService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MassCloneDialogResult ShowDialog(List<int> filters)
        {
            var returnValue = new MassCloneDialogResult();

            // The view model gets the result object created above, so both refer to the same
            // instance.
            var viewModel = new MassCloneDialogWindowViewModel(filters, returnValue);

            var view = new OkCancelDialogView();
            view.DataContext = viewModel;

            var content = new MassCloneDialogView();
            // The inner content binds to the view model's Content, while the outer OK/Cancel frame
            // binds to the view model itself.
            content.DataContext = viewModel.Content;

            view.Content = content;
            view.MaxHeight = 780;

            // Shows the dialog
            return new DialogService().ShowDialog<MassCloneDialogResult>(viewModel, view, null);
        }
    }
}
