/*
 * Two plain data holders with public fields and no logic: HandNotes pairs a note's text with a
 * label id, and HandLabel holds a label's color and title.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Poker;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    #region POD
    public class HandNotes
    {
        #region Fields

        #region public

        public string NoteText;
        public int HandLabelId;

        #endregion

        #endregion
    }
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
