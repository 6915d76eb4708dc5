/*
 * Static class that loads and saves player notes through one of two providers, chosen by whether
 * an alias is involved. Both providers are resolved once through Workflow.Get in static field
 * initializers, and every call then shares them. Loading picks the provider from the key's IsAlias
 * flag, while saving picks it from the notes' IsAliasNotes flag.
 */
using ZenreVex.DataModel;
using ZenreVex.Model;
using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Загрузка заметок из базы
    /// </summary>
    public class PlayerAliasNotesProvider
    {
        private static readonly AliasNotesProvider aliasNotesProvider = Workflow.Get<AliasNotesProvider>();
        private static readonly PlayerNotesProvider singlePlayerNotesProvider = Workflow.Get<PlayerNotesProvider>();

        public static PlayerNotes GetNotes(PlayerAliasKey key)
        {
            // An alias key is looked up by its AliasId, and any other key by its SinglePlayer
            // value.
            if (key.IsAlias)
                return aliasNotesProvider.GetItem(key.AliasId);
            else
                return singlePlayerNotesProvider.GetNotes(key.SinglePlayer);
        }

        public static void SaveNotes(PlayerNotes playerNotes)
        {
            // Saving has no key, so the notes object's own flag decides which provider receives
            // it.
            if (playerNotes.IsAliasNotes)
                aliasNotesProvider.SaveNotes(playerNotes);
            else
                singlePlayerNotesProvider.SaveNotes(playerNotes);
        }
    }
}
