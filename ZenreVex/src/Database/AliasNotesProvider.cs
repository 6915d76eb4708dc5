/*
 * Serves notes for player aliases through a cache keyed by alias id. A lookup checks the cache
 * first, then the alias's own notes file, and if that yields nothing it merges the notes of every
 * player in the alias. Saving writes the alias file and publishes a saved event. Alias saved or
 * deleted events remove that alias's cached entry.
 */
using System;
using System.Linq;
using Common;
using static Common.Workflow;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.Database
{
    public class AliasNotesProvider : KeyValueCache<int, PlayerNotes>
    {
        private readonly PlayerNotesProvider playerNotesProvider;
        private readonly AliasNotesSaveLoad aliasNotesSaveLoad;

        public AliasNotesProvider(PlayerNotesProvider playerNotesProvider)
        {
            this.playerNotesProvider = playerNotesProvider;
            aliasNotesSaveLoad = new AliasNotesSaveLoad();
            // Both alias events remove the cached entry, so the next GetItem rebuilds the notes
            // from the file or from the alias's current players.
            EventAggregator.GetEvent<MultiEntitySaved<PlayerAlias>>().Subscribe(PlayerAliasesChanged);
            EventAggregator.GetEvent<MultiEntityDeleted<PlayerAlias>>().Subscribe(RemoveFromCache);
        }

        /// <summary>
        /// Load notes by aliasId.
        /// Must be called from os db lock
        /// </summary>
        public override PlayerNotes LoadItem(int aliasId)
        {
            var alias = aliasId.GetEntityOrThrow<PlayerAlias>();
            var notes = aliasNotesSaveLoad.LoadItem(aliasId);
            if (notes != null)
            {
                return notes;
            }
            // With no stored alias notes, the result is built from the notes of the alias's
            // players.
            return LoadFromPlayerNotes(alias);
        }

        /// <summary>
        /// Load notes by aliasId from PlayerNotes  
        /// </summary>
        public PlayerNotes LoadFromPlayerNotes(PlayerAlias alias)
        {
            var aliasNotes = new PlayerNotes { AliasId = alias.Id };
            foreach (var nick in alias.Players)
            {
                var notes = playerNotesProvider.GetNotes(nick);
                // Players without notes, or with empty notes, add nothing.
                if (notes == null || notes.IsEmpty())
                    continue;

                aliasNotes.AddNotes(notes.Notes);
            }

            return aliasNotes;

        }

        public override PlayerNotes GetItem(int key)
        {
            lock (CachedItems)
            {
                PlayerNotes notes;
                if (CachedItems.TryGetValue(key, out notes))
                    return notes;

                notes = LoadItem(key);
                // Empty results are not cached, so an alias without notes is loaded again on each
                // call.
                if (notes != null && !notes.IsEmpty())
                    CachedItems.Add(key, notes);

                return notes;
            }
        }

        public void SaveNotes(PlayerNotes notes)
        {
            lock (CachedItems)
            {
                // With an id of 0 the file path would be built from 0, so the save is refused
                // before anything is written.
                if (notes.AliasId == 0)
                    throw new InvalidOperationException("Can't save alias notes with aliasId = 0");
                aliasNotesSaveLoad.SaveNotes(notes.AliasId, notes);

                // The event is published while the cache lock is still held.
                EventAggregator.GetEvent<DataView.PlayerNotesSaved>().Publish(notes);
            }
        }

        private void RemoveFromCache(PlayerAlias a)
        {
            RemoveFromCache(a.Id);
        }

        private void PlayerAliasesChanged(PlayerAlias a)
        {
            RemoveFromCache(a.Id);
        }
    }
}
