/*
 * Opens a modal database-selection window and returns its view model's result only when the dialog
 * ends in success, otherwise null.
 */
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Helpers.Database;
using ZenreVex.PopupHudEditor;
using ZenreVex.PopupHudEditor.ViewModels;
using ZenreVex.PopupHudEditor.Views;

namespace ZenreVex.Database
{
    public class DatabaseDialogServiceService : IDatabaseDialogService
    {
        public DatabaseDialogResult ShowDialog(ServerConnection? initialServerConnection, DatabaseTypes allowedDatabaseTypes, string? initialDatabase, bool isStartupDialog, bool allowCreateDatabse, IDatabaseFilter iDatabaseFilter = null)
        {
            DatabaseDialogWindow wnd = new();
            DatabaseDialogViewModel dataCtx = new(initialServerConnection, initialDatabase, allowedDatabaseTypes, allowCreateDatabse, isStartupDialog, iDatabaseFilter);
            wnd.DataContext = dataCtx;

            // A startup dialog is centred on screen; any other opens near the mouse, fitted to the
            // monitor.
            if (isStartupDialog)
                wnd.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            else
                WindowPositionHelper.SetToOpenNearMouseToFitMonitor(wnd, 0, 0);

            // Both handlers are attached before the blocking ShowDialog, and each sets the dialog
            // result before Close so it can be read after the window shuts.
            dataCtx.DialogSuccess += () =>
            {
                DialogService.SetDialogResult(wnd, true);
                wnd.Close();
            };
            dataCtx.DialogCanceled += () =>
            {
                DialogService.SetDialogResult(wnd, false);
                wnd.Close();
            };

            wnd.ShowDialog();
            // Cancelling, or closing the window without a true result, yields null.
            return DialogService.GetDialogResult(wnd) == true
                ? dataCtx.DialogResult
                : null;
        }
    }
}
