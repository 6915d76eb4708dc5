using System.Windows.Documents;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>A note shown in a note box: the note and its document (with the hand views in it).</summary>
    public class NoteTabData
    {
        public PlayerNote Note;
        public FlowDocument HandFlowDocument { get; set; }
    }
}
