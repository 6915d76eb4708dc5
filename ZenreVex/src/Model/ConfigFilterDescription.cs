using System;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>How filter and display-option descriptions look: indent and fonts.</summary>
    [Serializable]
    [ProtoContract]
    public class ConfigFilterDescription : SingleFileObject<ConfigFilterDescription>
    {
        private static ConfigFilterDescription instance;

        /// <summary>
        /// Field numbers identify the stored values; keep them when adding, removing or reordering
        /// fields.
        /// </summary>
        [ProtoMember(1)]
        public string Indent = "    ";
        /// <summary>
        /// These initializers are the values a new instance starts with before Load.
        /// </summary>
        [ProtoMember(2)]
        public FontOptions Header1 = new FontOptions { FontSize = 14, Foreground = "Black", IsBold = true };
        [ProtoMember(3)]
        public FontOptions PlayersActionFont = new FontOptions { FontSize = 12, Foreground = "DarkGreen", IsBold = true };
        [ProtoMember(4)]
        public FontOptions VillainsActionFont = new FontOptions { FontSize = 12, Foreground = "DarkRed", IsBold = true };
        [ProtoMember(5)]
        public FontOptions DetailsFont = new FontOptions { FontSize = 12, Foreground = "Black" };
        [ProtoMember(6)]
        public FontOptions FootnoteFont = new FontOptions { FontSize = 10, Foreground = "Gray" };
        [ProtoMember(7)]
        public FontOptions DisplayOptionsFont = new FontOptions { FontSize = 12, Foreground = "Black" };

        /// <summary>
        /// Built and loaded on the first read of I; later reads return that same instance.
        /// </summary>
        public static ConfigFilterDescription I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigFilterDescription().Load()); }
    }
}
