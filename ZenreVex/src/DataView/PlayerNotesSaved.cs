using Microsoft.Practices.Prism.Events;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Published with the notes of a player or alias after they are saved.
    /// </summary>
    public class PlayerNotesSaved : CompositePresentationEvent<PlayerNotes>
    {
    }
}
