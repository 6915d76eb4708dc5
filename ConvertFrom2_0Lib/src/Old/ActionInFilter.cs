using System.Collections.Generic;
using ProtoBuf;
using ZenreVex.Poker;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// An action condition of 2.0. Its tags follow ZenreVex.Model.ActionInFilter, whose tag 4 (PositionsDeprecated)
    /// is the position set of the older data; Pars keys are the old ActionParameters. A new condition allowed all
    /// ten positions (2.0 knew no straddle); the set is always written, so an empty one reads back empty.
    /// </summary>
    [ProtoContract]
    public class ActionInFilter
    {
        [ProtoMember(1)] public ActionTypes Type;
        [ProtoMember(2)] public Dictionary<ActionParameters, double> Pars = new Dictionary<ActionParameters, double>();
        [ProtoMember(3)] public bool IsHerosAction;
        [ProtoMember(4, IsRequired = true)] public Positions Positions = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;
        [ProtoMember(5)] public List<FilterStatRange> StatRanges = new List<FilterStatRange>();
        [ProtoMember(6)] public bool IsStatRangesAppliedToLeftVillains;
    }
}
