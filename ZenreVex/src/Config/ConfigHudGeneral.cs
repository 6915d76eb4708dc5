using System;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// General HUD switches: locking, popups, hiding folded players, showdown overlay, update rules.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [ViewModel(typeof(ConfigHudGeneralViewModel))]
    [Config, AutoView]
    public class ConfigHudGeneral : SingleFileObject<ConfigHudGeneral>
    {
        private static ConfigHudGeneral instance;

        [ProtoMember(1)]
        public bool IsHudLocked;

        [ProtoMember(2)]
        public bool DisablePopups;

        [ProtoMember(3)]
        public bool HideHudIfFolded;

        [ProtoMember(4)]
        public bool HideHudIfHeroFolded;

        [ProtoMember(5, IsRequired = true)]
        public bool ShowLastShowdown = true;

        [ProtoMember(6)]
        public bool UpdateHudOnlyOnHerosAction;

        /// <summary>Look for tables by title in windows of any class (hands converted from another room).</summary>
        [ProtoMember(7)]
        public bool EnableHudBasedOnConvertedHh;

        public static ConfigHudGeneral I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigHudGeneral().Load()); }
    }
}
