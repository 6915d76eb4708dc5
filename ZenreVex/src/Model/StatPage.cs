using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class StatPage
    {
        [ProtoMember(1)]
        public int Id;
        [ProtoMember(2)]
        public string Name;
        [ProtoMember(3)]
        public string Title;
        [ProtoMember(4)]
        public List<StatPageItem> StatPageItems = new List<StatPageItem>();

        /// <summary>
        /// A copy whose items are new ones (their own IdInPage).
        /// </summary>
        public StatPage Clone()
        {
            // Deep copy through protobuf; only ProtoMember fields carry over, and Id, Name and
            // Title stay the same.
            var clone = this.CloneByProto();
            clone.StatPageItems.ForEach(x => x.IdInPage = Guid.NewGuid());
            return clone;
        }
    }
}
