using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// One street of a 2.0 filter: its details and its action rows, each row a NestedList (protobuf cannot hold a
    /// list of lists). Tags chosen here (no first-commit file fixes them).
    /// </summary>
    [ProtoContract]
    public class StreetFilterOptions
    {
        [ProtoMember(1)] public Streets Street;
        [ProtoMember(2)] public StreetDetails StreetDetails;
        [ProtoMember(3)] public List<NestedList<ActionInFilter>> Actions = new List<NestedList<ActionInFilter>>();
    }
}
