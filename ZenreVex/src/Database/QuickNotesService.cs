using System;
using System.Collections.Generic;
using System.IO;
using Common;
using ProtoBuf;
using ZenreVex.Model;

namespace ZenreVex.Database
{
    /// <summary>
    /// The note groups of the quick notes on hands (QuickNoteMenu), kept in the large_objects
    /// table; DatabaseModule registers it. The user makes a group in a player's notes window.
    /// </summary>
    public class QuickNotesService
    {
        private const string ObjectName = "note_groups";
        private List<NoteGroup> noteGroups;

        /// <summary>
        /// The groups, read once; the views are given this list, so a new group reaches them.
        /// </summary>
        public List<NoteGroup> NoteGroups
        {
            get
            {
                lock (this)
                {
                    if (noteGroups == null)
                    {
                        var data = LargeObjectsTableHelper.Load(ObjectName);
                        noteGroups = data == null ? new List<NoteGroup>() : Serializer.Deserialize<List<NoteGroup>>(new MemoryStream(data));
                    }
                    return noteGroups;
                }
            }
        }

        public NoteGroup AddNoteGroup(string title)
        {
            var group = new NoteGroup { Title = title, Id = Guid.NewGuid() };
            lock (this)
            {
                NoteGroups.Add(group);
                LargeObjectsTableHelper.Save(ObjectName, ProtoHelper.SerializeToBytes(NoteGroups));
            }
            return group;
        }
    }
}
