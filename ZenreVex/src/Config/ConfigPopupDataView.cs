using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    [Serializable]
    [ProtoContract]
    [ViewModel(typeof(ConfigPopupDataViewViewModel))]
    [Config, AutoView]
    public class ConfigPopupDataView : SingleFileObject<ConfigPopupDataView>
    {
        private static ConfigPopupDataView instance;

        /// <summary>
        /// Tags 1 to 4 identify fields in saved data and must stay fixed; IsRequired writes each
        /// value even at its default.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public bool ShowAutoVsHero = true;

        [ProtoMember(2, IsRequired = true)]
        public int MinOppsToShowAutoVsHero = 0;
        [ProtoMember(3, IsRequired = true)]
        public int MinOppsToSubstituteByAutoVsHero = 10;

        [ProtoMember(4, IsRequired = true)]
        public bool AddLeadingZeroToSingleDigitStats = true;

        public static ConfigPopupDataView I => instance ?? (instance = new ConfigPopupDataView().Load());  
    }
}
