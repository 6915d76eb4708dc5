using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>
    /// The vendor server's answer to a VersionInfoRequest: whether the client's version is still
    /// supported or must be updated, the current version, and the external links the program shows.
    /// </summary>
    [ProtoContract]
    public class VersionInfo
    {
        /// <summary>
        /// Tags 1 to 32 are the wire contract with the server. Renaming a field is harmless, but
        /// changing a number breaks reading messages.
        /// </summary>
        [ProtoMember(1)]
        public bool IsUnsupported;
        [ProtoMember(2)]
        public bool IsRequired;
        [ProtoMember(3)]
        public string CurrentVersion;
        /// <summary>
        /// Most links come as an En and Ru pair. SessionLordUrl and TableOptimizerUrl have one
        /// each.
        /// </summary>
        [ProtoMember(4)]
        public string PlanetConverterUrlEn;
        [ProtoMember(5)]
        public string PlanetConverterUrlRu;
        [ProtoMember(6)]
        public string KingsConverterUrlEn;
        [ProtoMember(7)]
        public string KingsConverterUrlRu;
        [ProtoMember(8)]
        public string IPokerToolsUrlEn;
        [ProtoMember(9)]
        public string IPokerToolsUrlRu;
        [ProtoMember(10)]
        public string WPNToolsUrlEn;
        [ProtoMember(11)]
        public string WPNToolsUrlRu;
        [ProtoMember(12)]
        public string MPNToolsUrlEn;
        [ProtoMember(13)]
        public string MPNToolsUrlRu;
        [ProtoMember(14)]
        public string CaptionsUrlEn;
        [ProtoMember(15)]
        public string CaptionsUrlRu;
        [ProtoMember(16)]
        public string StarsHelperUrlEn;
        [ProtoMember(17)]
        public string StarsHelperUrlRu;
        [ProtoMember(18)]
        public string SessionLordUrl;
        [ProtoMember(19)]
        public string TableOptimizerUrl;
        /// <summary>
        /// Tag 20 is Ru and 21 is En, the reverse order of the other pairs.
        /// </summary>
        [ProtoMember(20)]
        public string WhatsNewUrlRu;
        [ProtoMember(21)]
        public string WhatsNewUrlEn;
        [ProtoMember(22)]
        public string PurchaseUrlEn;
        [ProtoMember(23)]
        public string PurchaseUrlRu;
        [ProtoMember(24)]
        public string ExpressionHelpUrlEn;
        [ProtoMember(25)]
        public string ExpressionHelpUrlRu;
        [ProtoMember(26)]
        public string WhyDynamicHUDIsNotSupportedUrlEn;
        [ProtoMember(27)]
        public string WhyDynamicHUDIsNotSupportedUrlRu;
        [ProtoMember(28)]
        public string WhyHhConverterRequiredUrlEn;
        [ProtoMember(29)]
        public string WhyHhConverterRequiredUrlRu;
        [ProtoMember(30)]
        public string WhySidesoftwareRequiredUrlEn;
        [ProtoMember(31)]
        public string WhySidesoftwareRequiredUrlRu;
        /// <summary>The installer of CurrentVersion (UpdateHelper).</summary>
        [ProtoMember(32)]
        public string DownloadUrl;
    }
}
