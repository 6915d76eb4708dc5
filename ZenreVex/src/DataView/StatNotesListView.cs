using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The player's notes on one statistic (FilterId; 0 for general notes), each in a note box;
    /// changed notes are saved when the keyboard focus leaves the list.
    /// </summary>
    public class StatNotesListView : UserControl
    {
        private readonly StackPanel panel = new StackPanel();
        private readonly PlayerAliasKey player;
        private readonly int filterId;

        public NoteManualView LastFocusedNoteView { get; private set; }
        public bool RequiresSave { get; set; }
        public List<NoteManualView> NoteViews => panel.Children.OfType<NoteManualView>().ToList();

        public StatNotesListView(PlayerAliasKey player, int filterId)
        {
            this.player = player;
            this.filterId = filterId;
            Content = panel;
            PlayerNotes notes = PlayerAliasNotesProvider.GetNotes(player);
            // Only notes on this filter that belong to no note group are shown. If the player has
            // no notes object, the list is empty.
            foreach (PlayerNote note in notes?.Notes.Where(x => x.FilterId == filterId && x.NoteGroupId == System.Guid.Empty) ?? Enumerable.Empty<PlayerNote>())
                InsertNote(note, panel.Children.Count);
            // A list with no notes starts collapsed.
            Visibility = panel.Children.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            LostKeyboardFocus += (s, e) =>
            {
                // Focus moving from one note box to another inside the list also raises this
                // event. Saving waits until focus has left the whole list.
                if (!IsKeyboardFocusWithin)
                    Save();
            };
        }

        public PlayerNote CreateEmptyNote() => new PlayerNote { FilterId = filterId, Text = "" };

        public NoteManualView InsertNote(PlayerNote note, int index)
        {
            var view = new NoteManualView(note, player).WithMargin(0, 4, 0, 4);
            view.NoteFocused += x => LastFocusedNoteView = x;
            // Any text change marks the list for saving, even if the text is later changed back.
            view.NoteBox.TextChanged += (s, e) => RequiresSave = true;
            panel.Children.Insert(index, view);
            return view;
        }

        /// <summary>
        /// Writes the list's notes (empty ones dropped) into the player's notes and saves them;
        /// publishes NotesOnStatSaved for a statistic's notes.
        /// </summary>
        public void Save()
        {
            // Nothing is written unless text changed or a note box is dirty.
            if (!RequiresSave && !NoteViews.Any(x => x.NoteBox.IsDirty))
                return;
            PlayerNotes notes = PlayerAliasNotesProvider.GetNotes(player);
            // All of this list's notes are removed and the non-empty ones added back, so emptied
            // notes disappear. Notes on other filters or in groups stay.
            notes.Notes.RemoveAll(x => x.FilterId == filterId && x.NoteGroupId == System.Guid.Empty);
            foreach (NoteManualView view in NoteViews)
            {
                if (view.NoteBox.GetIsEmpty())
                    continue;
                // The view saves first, so the note added below holds the box's text.
                view.Save();
                notes.Notes.Add(view.Note);
            }
            PlayerAliasNotesProvider.SaveNotes(notes);
            RequiresSave = false;
            // General notes (filter 0) publish no event.
            if (filterId != 0)
                Workflow.EventAggregator?.GetEvent<NotesOnStatSaved>().Publish(new NotesOnStatSavedEventArgs { FilterId = filterId, Player = player.SinglePlayer, PlayerNotes = notes });
        }
    }
}
