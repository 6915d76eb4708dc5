using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The action part of a report hand filter: the player's first action that a hand must show on
    /// each street named here; a street that is not named may hold anything.
    /// </summary>
    [ProtoContract]
    public class ReportHandDataActionFilter : IEquatable<ReportHandDataActionFilter>
    {
        [ProtoMember(1)]
        public Dictionary<Streets, ActionTypes> FirstActions = new Dictionary<Streets, ActionTypes>();

        public bool Hits(ReportHandData data) => FirstActions.All(x => data.GetFirstAction(x.Key) == x.Value);

        public bool HitsAllHands() => FirstActions.Count == 0;

        public bool Equals(ReportHandDataActionFilter other) =>
            other != null && FirstActions.Count == other.FirstActions.Count && !FirstActions.Except(other.FirstActions).Any();
    }
}
