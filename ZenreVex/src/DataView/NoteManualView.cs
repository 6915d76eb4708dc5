using System;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One note in a note box (text with embedded hands); its text is kept in the note as the
    /// saved NoteBoxData (protobuf, base64 after a prefix), a plain text stays as it is.
    /// </summary>
    public class NoteManualView : UserControl
    {
        private const string NoteBoxDataPrefix = "nbd:";
        private readonly NoteDocumentConverter converter;

        public PlayerNote Note { get; }
        public NoteBox NoteBox { get; }
        public event Action<NoteManualView> NoteFocused;

        public NoteManualView(PlayerNote note, PlayerAliasKey player)
        {
            Note = note;
            converter = new NoteDocumentConverter(player);
            NoteBox = new NoteBox { PlayerInFocus = player, MinHeight = 40 };
            NoteBox.DataContext = new NoteTabData { HandFlowDocument = ToDocument(note.Text) };
            NoteBox.GotKeyboardFocus += (s, e) => NoteFocused?.Invoke(this);
            Content = NoteBox;
        }

        private FlowDocument ToDocument(string text)
        {
            if (text != null && text.StartsWith(NoteBoxDataPrefix))
                return converter.Convert(FromText(text));
            var doc = new FlowDocument();
            doc.Blocks.Add(new Paragraph(new Run(text ?? "")));
            return doc;
        }

        /// <summary>Writes the note box's content into the note; the hand views stay in the box.</summary>
        public void Save()
        {
            NoteBoxData data = converter.Convert(NoteBox.Document);
            Note.Text = ToText(data);
            NoteBox.SetDocument(converter.Convert(data));
            NoteBox.IsDirty = false;
        }

        private static string ToText(NoteBoxData data)
        {
            return NoteBoxDataPrefix + Convert.ToBase64String(ProtoHelper.SerializeToBytes(data));
        }

        private static NoteBoxData FromText(string text)
        {
            return ProtoHelper.Deserialize<NoteBoxData>(text.Substring(NoteBoxDataPrefix.Length));
        }
    }
}
