/*
 * Reads and writes alias notes, one file per alias id in an AliasNotes folder under the config
 * directory, through SaveLoadObjectProto.
 */
using Common;
using ZenreVex.DataModel;

namespace ZenreVex.Database
{
    public class AliasNotesSaveLoad : IItemLoader<int, PlayerNotes>
    {
        private readonly object saveLoadLock;
        private readonly string directoryPath;
        private readonly string fileExt;

        public AliasNotesSaveLoad()
        {
            saveLoadLock = new object();
            directoryPath = Config.Directories.Config + "\\AliasNotes";
            fileExt = ".aliasnotes";
        }

        /// <summary>
        /// Must be called from os db lock
        /// </summary>
        public PlayerNotes LoadItem(int aliasId)
        {
            // A null result makes AliasNotesProvider fall back to merging player notes.
            return new SaveLoadObjectProto().TryLoadObject<PlayerNotes>(GetPath(aliasId));
        }

        /// <summary>
        /// Must be called from os db lock
        /// </summary>
        public void SaveNotes(int aliasId, PlayerNotes notes)
        {
            // Saves through this instance run one at a time; loads take no lock here.
            lock (saveLoadLock)
            {
                var ser = new SaveLoadObjectProto();
                ser.SaveObject(GetPath(aliasId), notes);
            }
        }

        public string GetPath(int aliasId)
        {
            // For alias 42 this gives the AliasNotes folder path followed by "//42.aliasnotes".
            return $"{directoryPath}//{aliasId}{fileExt}";
        }


    }
}
