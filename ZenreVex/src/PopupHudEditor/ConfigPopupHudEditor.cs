using System;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The popup/HUD editor's layout: the widths of its filters panel and properties panel, as
    /// last set with their splitters.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigPopupHudEditor : SingleFileObject<ConfigPopupHudEditor>
    {
        private static ConfigPopupHudEditor instance;

        [ProtoMember(1)]
        public double PropertiesPanelWidth { get; set; } = 325;
        [ProtoMember(2)]
        public double FiltersTreeWidth { get; set; } = 325;

        public static ConfigPopupHudEditor I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigPopupHudEditor().Load()); }
    }
}
