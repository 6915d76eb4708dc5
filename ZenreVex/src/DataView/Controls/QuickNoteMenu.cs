using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.Controls
{
    /// <summary>
    /// A one-item menu (its header is RootHeader) listing the note groups; picking one adds to the
    /// player's notes a quick note of that group on the hand, or removes it when it is there.
    /// </summary>
    public class QuickNoteMenu : Menu
    {
        private readonly MenuItem root = new MenuItem();

        public object RootHeader
        {
            get => root.Header;
            set => root.Header = value;
        }

        public QuickNoteMenu(IEnumerable<NoteGroup> noteGroups, PlayerAliasKey player, Hand hand)
        {
            Items.Add(root);
            foreach (NoteGroup group in noteGroups)
            {
                var item = new MenuItem { Header = group.Title, IsCheckable = true };
                item.IsChecked = HasNote(PlayerAliasNotesProvider.GetNotes(player), group, hand);
                item.Click += (s, e) => item.IsChecked = ToggleNote(player, group, hand);
                root.Items.Add(item);
            }
        }

        private static bool HasNote(PlayerNotes notes, NoteGroup group, Hand hand)
        {
            return notes != null && notes.Notes.Any(x => x.NoteGroupId == group.Id && x.HandId == hand.IdInDatabase);
        }

        /// <summary>True when the note is now there.</summary>
        private static bool ToggleNote(PlayerAliasKey player, NoteGroup group, Hand hand)
        {
            PlayerNotes notes = PlayerAliasNotesProvider.GetNotes(player);
            bool add = !HasNote(notes, group, hand);
            if (add)
                notes.Notes.Add(new PlayerNote { NoteGroupId = group.Id, HandId = hand.IdInDatabase, Text = group.Title });
            else
                notes.Notes.RemoveAll(x => x.NoteGroupId == group.Id && x.HandId == hand.IdInDatabase);
            PlayerAliasNotesProvider.SaveNotes(notes);
            return add;
        }
    }
}
