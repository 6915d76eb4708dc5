using System;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// Stat popups: how long the mouse rests on a stat before its popup opens (in the HUD and in
    /// popups), and whether an assigned popup opens on a click instead and hides the default one.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigStatsPopupGeneral : SingleFileObject<ConfigStatsPopupGeneral>
    {
        private static ConfigStatsPopupGeneral instance;

        [ProtoMember(1)]
        public bool OpenAssignedPopupOnMouseClick;

        [ProtoMember(2)]
        public bool HideDefaultPopupIfAssigned;

        [ProtoMember(3, IsRequired = true)]
        public int HoverDelayInHudMs = 400;

        [ProtoMember(4, IsRequired = true)]
        public int HoverDelayInPopupsMs = 250;

        public static ConfigStatsPopupGeneral I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigStatsPopupGeneral().Load()); }

        /// <summary>Hover delay in ms for a stat in the HUD or in a popup.</summary>
        public static int HoverDelay(bool isHud) => isHud ? I.HoverDelayInHudMs : I.HoverDelayInPopupsMs;
    }
}
