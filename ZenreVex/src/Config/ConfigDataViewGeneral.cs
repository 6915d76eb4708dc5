using System;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// How stat values and their opportunities are shown in the HUD and popups.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigDataViewGeneral : SingleFileObject<ConfigDataViewGeneral>
    {
        private static ConfigDataViewGeneral instance;

        [ProtoMember(1)]
        public string OppsForegroundBrush = "LightGray";

        [ProtoMember(2, IsRequired = true)]
        public double OppsFontSize = 10;

        /// <summary>The opportunities are shown next to a value up to this many.</summary>
        [ProtoMember(3, IsRequired = true)]
        public int MaxOppsToShowOpps = 99;

        /// <summary>Opacity of a value with fewer than MaxOppsToEnableStatOpacity opportunities.</summary>
        [ProtoMember(4, IsRequired = true)]
        public double StatOpacityInCaseOfSmallSample = 0.5;

        [ProtoMember(5, IsRequired = true)]
        public int MaxOppsToEnableStatOpacity = 5;

        [ProtoMember(6, IsRequired = true)]
        public bool IsOpportunitiesInScopes = true;

        /// <summary>Values up to this are shown with one decimal, e.g. 2.5.</summary>
        [ProtoMember(7, IsRequired = true)]
        public double MaxValueToDisplayOneDecimal = 10;

        [ProtoMember(8)]
        public bool Display99InsteadOf100;

        [ProtoMember(9, IsRequired = true)]
        public double BadgesSize = 16;

        public static ConfigDataViewGeneral I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigDataViewGeneral().Load()); }
    }
}
