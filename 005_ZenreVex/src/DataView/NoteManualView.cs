using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Documents;
using ProtoBuf;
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
            NoteBox.DataContext = new NoteTabData { Note = note, HandFlowDocument = ToDocument(note.Text) };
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

        public static string ToText(NoteBoxData data)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, data);
                return NoteBoxDataPrefix + Convert.ToBase64String(stream.ToArray());
            }
        }

        public static NoteBoxData FromText(string text)
        {
            using (var stream = new MemoryStream(Convert.FromBase64String(text.Substring(NoteBoxDataPrefix.Length))))
                return Serializer.Deserialize<NoteBoxData>(stream);
        }
    }
}
