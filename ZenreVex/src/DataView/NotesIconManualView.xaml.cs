/*
 * A small clickable notes icon for one player. A left click opens a pinnable popup with the
 * player's notes, and a right click opens a popup with the colour marker dialog above the player's
 * last hands. Both popups resolve the player the same way: in table stats mode with a player set,
 * they use a single-player key built from that player; otherwise they use the view model's alias
 * key. The DataContext must be a NotesIconManualViewModel before any click.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public partial class NotesIconManualView : UserControl
    {
        /// <summary>
        /// Cap on how many of the player's last hands the marker popup's list receives.
        /// </summary>
        public const int MaxLastHandsCount = 30;

        /// <summary>
        /// This is read at click time, so a DataContext of another type fails with an invalid cast
        /// there, not when it is set.
        /// </summary>
        private NotesIconManualViewModel notesViewModel => (NotesIconManualViewModel)DataContext;

        /// <summary>
        /// A left click opens the player's notes, a right click the colour marker with the last
        /// hands; the nearly transparent background takes the clicks.
        /// </summary>
        public NotesIconManualView()
        {
            InitializeComponent();
            Background = "#01000000".ToBrush();
            MouseLeftButtonUp += (s, e) => CreateWindow().Show();
            MouseRightButtonUp += (s, e) =>
            {
                CreateMarkerWindow().Show();
                // Marking the right click handled stops it bubbling up to parent handlers.
                e.Handled = true;
            };
        }

        private Window CreateWindow()
        {
            // In table stats mode the popup targets the selected player alone rather than the
            // whole alias.
            PlayerAliasKey alias = notesViewModel.Context.IsTableStatsMode && notesViewModel.Context.Player.HasValue
                ? PlayerAliasKey.FromSinglePlayer(notesViewModel.Context.Player.Value)
                : notesViewModel.PlayerAliasKey;
            Window window = new PopupWindow(5.0, 5.0)
            {
                Content = new PlayerNotesView(alias, notesViewModel.GameType, notesViewModel.GetNoteGroups(), notesViewModel.Context),
                Topmost = true
            }.ReduceHeightToFitWorkingArea().ToMoveWindowByLeftMouse(true).ToPinOnRightClick().SetPinOnLeftClick();
            // These calls enable the notes save helper on this window, tie it to the same alias,
            // and attach a helper instance to the window.
            SaveNotesInWindowHelper.SetEnabled(window, true);
            SaveNotesInWindowHelper.SetPlayer(window, alias);
            SaveNotesInWindowHelper.SetInstance(window, new SaveNotesInWindowHelper(window));
            return window;
        }

        private Window CreateMarkerWindow()
        {
            PlayerAliasKey playerAliasKey = notesViewModel.Context.IsTableStatsMode && notesViewModel.Context.Player.HasValue
                ? PlayerAliasKey.FromSinglePlayer(notesViewModel.Context.Player.Value)
                : notesViewModel.PlayerAliasKey;
            ColorMarkerDialogViewModel colorMarkerDialogViewModel = new ColorMarkerDialogViewModel(playerAliasKey, notesViewModel.GameType, notesViewModel.Context);
            PopupWindow popupWindow = new PopupWindow(5.0, 5.0);
            popupWindow.Content = new StackPanel().WithChildren(new ContentControl()
            {
                Content = colorMarkerDialogViewModel,
                ContentTemplate = (DataTemplate)Application.Current.FindResource("ColorMarkerDialogNoteIconTemplate"),
                HorizontalAlignment = HorizontalAlignment.Left
            }, new LastHandsDialogView(playerAliasKey, MaxLastHandsCount, notesViewModel.GetNoteGroups().ToList<NoteGroup>()).PackedIntoDarkScrollViewer(false).WithMaxHeight(300.0).WithMargin(0.0, 8.0, 0.0, 0.0));
            Window popupWnd = popupWindow.ReduceHeightToFitWorkingArea().ToMoveWindowByLeftMouse(true).SetPinOnLeftClick().ToPinOnMoved(true).ToPinOnRightClick();
            // Picking a marker closes the popup at once.
            colorMarkerDialogViewModel.ColorMarkerChanged += marker => popupWnd.Close();
            // Every close, including one with no marker picked, marks all of this player's hands
            // as checked.
            popupWnd.Closed += (s, e) => Workflow.Get<IUncheckedHandsService>().SetAllHandsChecked(playerAliasKey);
            popupWnd.Topmost = true;
            popupWnd.ToCloseAfterNote(true);
            return popupWnd;
        }
    }
}
