using System.Windows.Documents;

namespace ZenreVex.DataView
{
    /// <summary>The document a note box shows (with the hand views in it).</summary>
    public class NoteTabData
    {
        public FlowDocument HandFlowDocument { get; set; }
    }
}
