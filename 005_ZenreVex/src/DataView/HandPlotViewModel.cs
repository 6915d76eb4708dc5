using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Common;
using Common.Logging;
using ZenreVex.Common;
using ZenreVex.Common.Player;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess.ParseBehaviors;
using ZenreVex.ParseAndProcess.Actions;
using ZenreVex.Poker;
using Tournament = ZenreVex.Poker.Tournament;
using SmartLOG;
using ZenreVex.ParseAndProcess;
using Common.WPF;
using ZenreVex.Database.Stat;

namespace ZenreVex.DataView
{
    #region POD
    /// <summary>
    /// Plain data holder for a hand's note text and its label id.
    /// </summary>
    public class HandNotes
    {
        #region Fields

        #region public

        public string NoteText;
        public int HandLabelId;

        #endregion

        #endregion
    }
    /// <summary>
    /// Plain data holder for a label's colour and title.
    /// </summary>
    public class HandLabel
    {
        #region Fields

        #region public

        public string Color;
        public string Title;

        #endregion

        #endregion
    }

    #endregion
}
