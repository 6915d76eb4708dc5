using System.IO;
using Common;
using ProtoBuf;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// The notes on single players, one large_objects entry per player, cached once read.
    /// </summary>
    public class PlayerNotesProvider : KeyValueCache<NicknameRoom, PlayerNotes>
    {
        private static string GetObjectName(NicknameRoom player) => "player_notes|" + (int)player.Room + "|" + player.Nickname;

        public override PlayerNotes LoadItem(NicknameRoom player)
        {
            var data = LargeObjectsTableHelper.Load(GetObjectName(player));
            var notes = data == null ? new PlayerNotes() : Serializer.Deserialize<PlayerNotes>(new MemoryStream(data));
            notes.Player = player;
            return notes;
        }

        /// <summary>
        /// The player's notes; empty ones when there are none.
        /// </summary>
        public PlayerNotes GetNotes(NicknameRoom player)
        {
            return GetItem(player);
        }

        public void SaveNotes(PlayerNotes notes)
        {
            lock (CachedItems)
            {
                LargeObjectsTableHelper.Save(GetObjectName(notes.Player), ProtoHelper.SerializeToBytes(notes));
                CachedItems[notes.Player] = notes;
                Workflow.EventAggregator.GetEvent<DataView.PlayerNotesSaved>().Publish(notes);
            }
        }
    }
}
