using System.Collections.Generic;
using ProtoBuf;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// The 2.0 hand strength filter: the preflop range (169 hand cells) and an expression such as "(1)&amp;(2)|!(3)"
    /// over the ids of DicId_HandStrengthCell. Tags chosen here (no first-commit file fixes them).
    /// </summary>
    [ProtoContract]
    public class HandStrengthFilter
    {
        [ProtoMember(1, OverwriteList = true)] public bool[] PreflopRange = new bool[169];
        [ProtoMember(2)] public string SystemStr;
        [ProtoMember(3)] public Dictionary<int, HandStrengthFilterCell> DicId_HandStrengthCell = new Dictionary<int, HandStrengthFilterCell>();
    }
}
