/*
 * Keeps a process-wide set of link strings in static fields, copied in one pass from a VersionInfo
 * object by ReadLinksFromVersionInfo. Until that method runs, the fields hold null, so readers
 * should call it before using a link. Calling it again overwrites the copied values with those of
 * the new VersionInfo. Most links come in pairs ending En and Ru, one per language, while
 * SessionLordUrl and TableOptimizerUrl have a single value.
 */
using ClientServerCommon;
using System.Runtime.CompilerServices;


namespace ZenreVex.Common.Providers
{
    public class ExternalUrlProvider
    {
        /// <summary>
        /// Static, so every part of the program reads the same values, and a later
        /// ReadLinksFromVersionInfo call changes them for all readers at once.
        /// </summary>
        static public string PlanetConverterUrlEn;
        static public string PlanetConverterUrlRu;
        static public string KingsConverterUrlEn;
        static public string KingsConverterUrlRu;
        static public string IPokerToolsEn;
        static public string IPokerToolsRu;
        static public string WPNToolsUrlEn;
        static public string WPNToolsUrlRu;
        static public string MPNToolsUrlEn;
        static public string MPNToolsUrlRu;
        /// <summary>
        /// These six fields have no sources of their own: ReadLinksFromVersionInfo fills the Party,
        /// Pacific and Stars pairs from the same CaptionsUrlEn and CaptionsUrlRu values.
        /// </summary>
        static public string PartyCaptionUrlEn;
        static public string PartyCaptionUrlRu;
        static public string PacificCaptionUrlEn;
        static public string PacificCaptionUrlRu;
        static public string StarsCaptionUrlEn;
        static public string StarsCaptionUrlRu;
        static public string StarsHelperUrlEn;
        static public string StarsHelperUrlRu;
        static public string SessionLordUrl;
        static public string TableOptimizerUrl;
        static public string WhatsNewUrlEn;
        static public string WhatsNewUrlRu;
        static public string PurchaseUrlEn;
        static public string PurchaseUrlRu;
        static public string ExpressionHelpUrlEn;
        static public string ExpressionHelpUrlRu;
        static public string WhyDynamicHUDIsNotSupportedUrlEn;
        static public string WhyDynamicHUDIsNotSupportedUrlRu;
        static public string WhyHhConverterRequiredUrlEn;
        static public string WhyHhConverterRequiredUrlRu;
        static public string WhySidesoftwareRequiredUrlEn;
        static public string WhySidesoftwareRequiredUrlRu;
        static public string TableTamerUrlEn;
        static public string TableTamerUrlRu;

        /// <summary>
        /// NoInlining tells the JIT to keep this as a separate method call rather than copy its
        /// body into callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public void ReadLinksFromVersionInfo(VersionInfo versionInfo)
        {
            // A null versionInfo throws NullReferenceException here, before any field is changed,
            // so the earlier links stay as they were.
            PlanetConverterUrlEn = versionInfo.PlanetConverterUrlEn;
            PlanetConverterUrlRu = versionInfo.PlanetConverterUrlRu;
            KingsConverterUrlEn = versionInfo.KingsConverterUrlEn;
            KingsConverterUrlRu = versionInfo.KingsConverterUrlRu;
            IPokerToolsEn = versionInfo.IPokerToolsUrlEn;
            IPokerToolsRu = versionInfo.IPokerToolsUrlRu;
            WPNToolsUrlEn = versionInfo.WPNToolsUrlEn;
            WPNToolsUrlRu = versionInfo.WPNToolsUrlRu;
            MPNToolsUrlEn = versionInfo.MPNToolsUrlEn;
            MPNToolsUrlRu = versionInfo.MPNToolsUrlRu;
            // The three caption pairs share one source, so after this call PartyCaptionUrlEn,
            // PacificCaptionUrlEn and StarsCaptionUrlEn hold the same string, and the same holds
            // for the Ru fields.
            PartyCaptionUrlEn = versionInfo.CaptionsUrlEn;
            PartyCaptionUrlRu = versionInfo.CaptionsUrlRu;
            PacificCaptionUrlEn = versionInfo.CaptionsUrlEn;
            PacificCaptionUrlRu = versionInfo.CaptionsUrlRu;
            StarsCaptionUrlEn = versionInfo.CaptionsUrlEn;
            StarsCaptionUrlRu = versionInfo.CaptionsUrlRu;
            StarsHelperUrlEn = versionInfo.StarsHelperUrlEn;
            StarsHelperUrlRu = versionInfo.StarsHelperUrlRu;
            SessionLordUrl = versionInfo.SessionLordUrl;
            TableOptimizerUrl = versionInfo.TableOptimizerUrl;
            WhatsNewUrlRu = versionInfo.WhatsNewUrlRu;
            WhatsNewUrlEn = versionInfo.WhatsNewUrlEn;
            PurchaseUrlEn = versionInfo.PurchaseUrlEn;
            PurchaseUrlRu = versionInfo.PurchaseUrlRu;
            ExpressionHelpUrlEn = versionInfo.ExpressionHelpUrlEn;
            ExpressionHelpUrlRu = versionInfo.ExpressionHelpUrlRu;
            WhyDynamicHUDIsNotSupportedUrlEn = versionInfo.WhyDynamicHUDIsNotSupportedUrlEn;
            WhyDynamicHUDIsNotSupportedUrlRu = versionInfo.WhyDynamicHUDIsNotSupportedUrlRu;
            WhyHhConverterRequiredUrlEn = versionInfo.WhyHhConverterRequiredUrlEn;
            WhyHhConverterRequiredUrlRu = versionInfo.WhyHhConverterRequiredUrlRu;
            WhySidesoftwareRequiredUrlEn = versionInfo.WhySidesoftwareRequiredUrlEn;
            WhySidesoftwareRequiredUrlRu = versionInfo.WhySidesoftwareRequiredUrlRu;
        }

        /// <summary>
        /// The instance holds no state of its own because every field is static, and this
        /// constructor does nothing beyond creating the object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExternalUrlProvider() { }
    }
}
