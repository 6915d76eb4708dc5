/*
 * Holds HUD display settings as protobuf-serialized fields, with one shared instance made on first
 * use by calling Load on a new object.
 */
using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    [Serializable]
    [ProtoContract]
    [ViewModel(typeof(ConfigHudDataViewViewModel))]
    [Config, AutoView]
    public class ConfigHudDataView : SingleFileObject<ConfigHudDataView>
    {
        private static ConfigHudDataView instance;

        /// <summary>
        /// Tag numbers identify fields in saved data, so each must stay fixed. IsRequired makes
        /// protobuf-net write the value even when it equals the default.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public bool ShowOpportunities = true;

        [ProtoMember(6, IsRequired = true)]
        public bool ShowAutoVsHero = true;

        [ProtoMember(4, IsRequired = true)]
        public int MinOppsToShowAutoVsHero = 0;
        [ProtoMember(5, IsRequired = true)]
        public int MinOppsToSubstituteByAutoVsHero = 10;

        [ProtoMember(7, IsRequired = true)]
        public bool AddLeadingZeroToSingleDigitStats = true;

        public static ConfigHudDataView I => instance ?? (instance = new ConfigHudDataView().Load());  
    }
}
