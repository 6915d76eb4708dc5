using System;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// Fonts and colours of the player notes and of the marker of a stat that has a note.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigNotes : SingleFileObject<ConfigNotes>
    {
        private static ConfigNotes instance;

        [ProtoMember(1, IsRequired = true)]
        public double NotesFontSize = 12;

        [ProtoMember(2)]
        public string NotesForeground = "Black";

        [ProtoMember(3, IsRequired = true)]
        public double DateFontSize = 10;

        [ProtoMember(4)]
        public string DateForeground = "Gray";

        [ProtoMember(5)]
        public string Background = "LightYellow";

        [ProtoMember(6)]
        public string SeparatorBrush = "LightGray";

        [ProtoMember(7)]
        public string StatNoteMarkerBrush = "Orange";

        public static ConfigNotes I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigNotes().Load()); }
    }
}
