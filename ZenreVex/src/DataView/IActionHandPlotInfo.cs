using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One entry of a street's row in the hand plot: a single action or a run of folds.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(SingleActionHandPlotInfo))]
    [ProtoInclude(101, typeof(MultipleFoldsActionHandPlotInfo))]
    public interface IActionHandPlotInfo
    {
    }

    [ProtoContract]
    public class SingleActionHandPlotInfo : IActionHandPlotInfo
    {
        /// <summary>
        /// Member numbers here, and include tags 100 and 101 on the interface, are the stored keys.
        /// Changing or reusing one breaks reading saved data.
        /// </summary>
        [ProtoMember(1)]
        public string Nickname;
        [ProtoMember(2)]
        public ActionTypes Type;
        [ProtoMember(3)]
        public double Amount;

        public static SingleActionHandPlotInfo FromActionInHand(ParseAndProcess.ActionInHand action) =>
            new SingleActionHandPlotInfo { Nickname = action.Nickname, Type = action.Type, Amount = action.Amount };
    }

    [ProtoContract]
    public class MultipleFoldsActionHandPlotInfo : IActionHandPlotInfo
    {
        [ProtoMember(1)]
        public int FoldsCount;
        [ProtoMember(2)]
        public System.Collections.Generic.List<SingleActionHandPlotInfo> FoldActions;
    }
}
