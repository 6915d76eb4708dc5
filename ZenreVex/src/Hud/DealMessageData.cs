using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public class DealMessageData : IDynamicMessageData
    {
        public DynamicMessageTypes Type { get; set; }
        public long GameNumber { get; set; }
        public IntPtr TableHwnd { get; set; }
        public string OriginalMessage { get; set; }

        public Streets Street;
        public List<Card> NewBoardCards = new List<Card>();

        public override string ToString() => $"Deal, {GameNumber}, {Street} {string.Concat(NewBoardCards.Select(x => x.ToString()))}";
    }
}
