using System;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public class ActionMessageData : IDynamicMessageData
    {
        public DynamicMessageTypes Type { get; set; }
        public long GameNumber { get; set; }
        public IntPtr TableHwnd { get; set; }
        public string OriginalMessage { get; set; }

        public string Nickname;
        public ActionTypes ActionType;
        public double BetAmount;

        public override string ToString() => $"Action, {GameNumber}, {Nickname} {ActionType} {(BetAmount > 0 ? BetAmount.ToString() : null)}";
    }
}
