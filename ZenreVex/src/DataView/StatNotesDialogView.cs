/*
 * A control that holds one player's notes on one stat filter. The add button puts an empty note at
 * the top of the list. The hands menu offers the player's last 50 hands, and a click on one
 * inserts it into the last focused note, or into a new note when none has focus. Template parts
 * are fetched by name on each access, so the template must define PART_AddNoteButton and
 * PART_HandsMenu before OnApplyTemplate runs.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public class StatNotesDialogView : Control
    {
        /// <summary>
        /// The list view is exposed as a dependency property so the template can bind to it.
        /// </summary>
        public static readonly DependencyProperty StatNotesListProperty = DependencyProperty.Register("StatNotesList", typeof(StatNotesListView), typeof(StatNotesDialogView), new PropertyMetadata(null));
        private readonly StatisticsViewData statData;
        private readonly StatisticsViewContext Context;
        private int filterId;
        private const int lastHandsCount = 50;

        public int FilterId
        {
            get => filterId;
            set => filterId = value;
        }

        /// <summary>
        /// This returns null until the template is applied; if the part is missing, the handlers
        /// below fail.
        /// </summary>
        private Button btnAddNote => (Button)GetTemplateChild("PART_AddNoteButton");

        private HandsMenu cMenuHand => (HandsMenu)GetTemplateChild("PART_HandsMenu");

        public StatNotesListView StatNotesList
        {
            get => (StatNotesListView)GetValue(StatNotesListProperty);
            set => SetValue(StatNotesListProperty, value);
        }

        /// <summary>
        /// The player's notes on one stat; the template (HandsResources.xaml) shows them below the
        /// add button and the hands menu. Notes being edited are saved when the window closes.
        /// </summary>
        public StatNotesDialogView(StatisticsViewData statData, StatisticsViewContext context, int filterId)
        {
            this.statData = statData;
            Context = context;
            FilterId = filterId;
            StatNotesList = new StatNotesListView(statData.PlayerAliasKey, filterId);
            // The parent window only exists once the control is in the visual tree. Loaded can
            // fire again after a re-attach, and each time it attaches a new helper instance.
            Loaded += (s, e) =>
            {
                Window window = this.FindParentWindow();
                SaveNotesInWindowHelper.SetEnabled(window, true);
                SaveNotesInWindowHelper.SetPlayer(window, statData.PlayerAliasKey);
                SaveNotesInWindowHelper.SetInstance(window, new SaveNotesInWindowHelper(window));
            };
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            btnAddNote.Click += AddNoteButton_Click;
            cMenuHand.Heroname = statData.Player.Nickname;
            cMenuHand.GetSourceHands = GetLastHands;
            // The menu is hidden when the provider returns no hands at the moment the template is
            // applied. This call queries the provider once more, beyond the menu's own use.
            if (!cMenuHand.GetSourceHands().Any())
                cMenuHand.Visibility = Visibility.Collapsed;
            cMenuHand.HandViewAdded += OnHandViewAdded;
        }

        private void AddNoteButton_Click(object sender, RoutedEventArgs e)
        {
            // Nothing in this class shows the button again after the first click.
            btnAddNote.Visibility = Visibility.Collapsed;
            StatNotesList.Visibility = Visibility.Visible;
            // The new note goes in at index 0, and its caret is placed before its first block so
            // typing starts at the top.
            StatNotesList.InsertNote(StatNotesList.CreateEmptyNote(), 0).NoteBox.SetCaretBeforeFirstBlock();
            // The window is pinned, if it can be, so it stays open while the note is edited.
            PinableWindowHelper.PinIfPinable(this.FindParentWindow());
        }

        private IEnumerable<ZenreVex.ParseAndProcess.Hand> GetLastHands()
        {
            return Workflow.Get<ILastHandsProvider>().GetLastHands(statData.PlayerAliasKey, lastHandsCount);
        }

        private void OnHandViewAdded(HandView handView)
        {
            handView.PreviewMouseLeftButtonUp += (s, e) =>
            {
                // A hand goes into the last focused note; without one, a new empty note at the top
                // takes it.
                NoteManualView loneNote = StatNotesList.LastFocusedNoteView;
                if (loneNote == null)
                {
                    NoteManualView noteManualView = StatNotesList.InsertNote(StatNotesList.CreateEmptyNote(), 0);
                    noteManualView.NoteBox.InsertHand(handView.Hand, noteManualView.NoteBox.CaretPosition);
                    noteManualView.NoteBox.SetCaretBeforeFirstBlock();
                }
                else
                {
                    loneNote.NoteBox.InsertHand(handView.Hand, loneNote.NoteBox.CaretPosition);
                }
                // The list is flagged for saving and made visible in case nothing was shown
                // before.
                StatNotesList.RequiresSave = true;
                cMenuHand.CloseMenu();
                StatNotesList.Visibility = Visibility.Visible;
            };
        }
    }
}
