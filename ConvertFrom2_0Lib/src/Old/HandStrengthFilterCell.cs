using ProtoBuf;
using ZenreVex.Poker;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// One cell of a 2.0 hand strength expression: board masks per street and one hand value mask for the street
    /// HandValueStreet. Tags chosen here (no first-commit file fixes them).
    /// </summary>
    [ProtoContract]
    public class HandStrengthFilterCell
    {
        [ProtoMember(1)] public FlopBoard FlopBoardMask;
        [ProtoMember(2)] public TurnBoard TurnBoardMask;
        [ProtoMember(3)] public RiverBoard RiverBoardMask;
        [ProtoMember(4)] public Streets HandValueStreet;
        [ProtoMember(5)] public HandValues HandValueMask;
    }
}
