using System;
using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The players filter of the reports as the players dialog gives it back (and is reopened with).
    /// </summary>
    public class ReportsPlayersDialogResult
    {
        /// <summary>
        /// Strings start empty rather than null.
        /// </summary>
        public string Name = string.Empty;
        public bool NoteExists;
        public string GameType = string.Empty;
        public string StackRange = string.Empty;
        public double DepositsTotal;
        /// <summary>
        /// The dates start as the widest possible span.
        /// </summary>
        public DateTime DateStart = DateTime.MinValue;
        public DateTime DateEnd = DateTime.MaxValue;
        public string Note = string.Empty;
        public Rooms? PokerRoom;
        public string DisplayNameAttribs = string.Empty;
        public List<string> GroupIds = new List<string>();
        public string Hud = string.Empty;
        public int DominationCount;
        public string BbbRatio = string.Empty;
        /// <summary>
        /// Both BBB filters start at 40 to 100.
        /// </summary>
        public double BbbAsVpipFilterLeft = 40;
        public double BbbAsVpipFilterRight = 100;
        public double BbbAsPfrFilterLeft = 40;
        public double BbbAsPfrFilterRight = 100;
        public bool RemoveAnonymous;
        public int MinHands;
    }
}
