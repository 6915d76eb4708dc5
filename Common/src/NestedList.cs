using System.Collections.Generic;
using ProtoBuf;

namespace Common
{
    /// <summary>
    /// A list wrapped in a message, so that a list of lists can be stored with protobuf (which has no nested lists).
    /// </summary>
    [ProtoContract]
    public class NestedList<T>
    {
        [ProtoMember(1)]
        public List<T> List = new List<T>();
    }
}
