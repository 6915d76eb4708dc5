/*
 * Maps each history-converter enum value to a display name and to two download-link variants. Name
 * reads the NameAttribute through a cache built once in the static constructor and falls back to
 * the enum member's own identifier. The link methods pick a URL from ExternalUrlProvider by
 * comparing against two specific values, and return a fixed fallback address for every other
 * value.
 */
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.Providers;


// ReSharper disable once CheckNamespace
namespace ZenreVex.Poker
{
    public static class HhConvertersExtensions
    {
        /// <summary>
        /// One NameAttribute lookup per HhConverters value, shared by every Name call.
        /// </summary>
        private static readonly EnumAttributesCache<HhConverters, NameAttribute> _hhConverterToNameAttrCache;


        static HhConvertersExtensions()
        {
            _hhConverterToNameAttrCache = new EnumAttributesCache<HhConverters, NameAttribute>();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Name(this HhConverters converter)
        {
            // A member without NameAttribute makes GetValue yield null, so its identifier text is
            // returned instead.
            var value = _hhConverterToNameAttrCache.GetValue(converter)?.Value ?? converter.ToString();
            return value;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DownloadLinkRu(this HhConverters hhConverter)
        {
            if (hhConverter == HhConverters.PlanetConverter)
            {
                return ExternalUrlProvider.PlanetConverterUrlRu;
            }

            if (hhConverter == HhConverters.KingsConverter)
            {
                return ExternalUrlProvider.KingsConverterUrlRu;
            }

            // Converters other than the two above get this fixed address rather than null.
            return "http://google.com";
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DownloadLinkEn(this HhConverters hhConverter)
        {
            if (hhConverter == HhConverters.PlanetConverter)
            {
                return ExternalUrlProvider.PlanetConverterUrlEn;
            }

            if (hhConverter == HhConverters.KingsConverter)
            {
                return ExternalUrlProvider.KingsConverterUrlEn;
            }

            return "http://google.com";
        }
    }
}
