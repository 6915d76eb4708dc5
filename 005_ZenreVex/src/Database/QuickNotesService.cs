using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.Database
{
    /// <summary>
    /// Quick notes: a hand noted in one of the user's note groups, added to the notes of the
    /// player or alias and saved.
    /// </summary>
    public class QuickNotesService
    {
        public PlayerNotes AddQuickNote(PlayerAliasKey player, NoteGroup noteGroup, int handId, string text)
        {
            var notes = PlayerAliasNotesProvider.GetNotes(player);
            notes.Notes.Add(new PlayerNote { NoteGroupId = noteGroup.Id, HandId = handId, Text = text });
            PlayerAliasNotesProvider.SaveNotes(notes);
            return notes;
        }
    }
}
