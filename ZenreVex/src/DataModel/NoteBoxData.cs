using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A note as saved: the document's XAML without its hand views, and the hands that were in it
    /// (their histories and where they stood).
    /// </summary>
    [ProtoContract]
    public class NoteBoxData
    {
        [ProtoMember(1)]
        public string DocumentsXaml;

        [ProtoMember(2)]
        public List<NotedHand> NotedHands = new List<NotedHand>();
    }

    [ProtoContract]
    public class NotedHand
    {
        /// <summary>The hand history text.</summary>
        [ProtoMember(1)]
        public string Hh;

        /// <summary>Symbol offset from the document start where the hand view stood.</summary>
        [ProtoMember(2)]
        public int OffsetIndex;
    }
}
