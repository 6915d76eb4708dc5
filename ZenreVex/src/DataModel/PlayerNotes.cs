using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The user's notes on one player (Nickname, Room) or on one alias (AliasId not 0).
    /// </summary>
    [ProtoContract]
    public class PlayerNotes
    {
        [ProtoMember(1)]
        public int AliasId;

        [ProtoMember(2)]
        public string Nickname;

        [ProtoMember(3)]
        public Rooms Room;

        [ProtoMember(4)]
        public List<PlayerNote> Notes = new List<PlayerNote>();

        public bool IsAliasNotes => AliasId != 0;

        public NicknameRoom Player
        {
            get => new NicknameRoom(Nickname, Room);
            set
            {
                Nickname = value.Nickname;
                Room = value.Room;
            }
        }

        public bool IsEmpty() => Notes.Count == 0;

        public void AddNotes(IEnumerable<PlayerNote> notes)
        {
            Notes.AddRange(notes);
        }

        /// <summary>
        /// The statistics (filter ids) that have a note; general notes (FilterId 0) don't count.
        /// </summary>
        public HashSet<int> GetFilterIdsWithNotes()
        {
            return new HashSet<int>(Notes.Where(x => x.FilterId != 0).Select(x => x.FilterId));
        }
    }

    /// <summary>
    /// One note: on a statistic (FilterId), or a general one (FilterId 0); a quick note on a hand
    /// names its note group and hand.
    /// </summary>
    [ProtoContract]
    public class PlayerNote
    {
        [ProtoMember(1)]
        public int FilterId;

        [ProtoMember(2)]
        public string Text;

        [ProtoMember(3)]
        public Guid NoteGroupId;

        [ProtoMember(4)]
        public int HandId;
    }
}
