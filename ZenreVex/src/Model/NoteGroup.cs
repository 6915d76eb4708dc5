/*
 * Protobuf-net serializable record holding a title and a Guid under field numbers 1 and 2.
 */
using System;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class NoteGroup
    {
        [ProtoMember(1)]
        public string Title;
        [ProtoMember(2)]
        public Guid Id;

        public NoteGroup()
        {
            // Starts empty rather than null.
            Title = "";
            Id = Guid.Empty;
        }
    }
}
