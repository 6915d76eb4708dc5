using System.Globalization;
using ZenreVex.Config;

namespace ZenreVex.Common
{
    public static class LanguageHelper
    {
        private static CultureInfo systemUICulture;

        /// <summary>
        /// Keeps the system UI culture before startup switches the thread cultures to the chosen
        /// language, so GetDefaultLanguage still reports the system's language afterwards.
        /// </summary>
        public static void OnPreviewApplicatonLoading()
        {
            systemUICulture = CultureInfo.CurrentUICulture;
        }

        /// <summary>
        /// Русский for a Russian system UI culture, en_US for any other.
        /// </summary>
        public static Languages GetDefaultLanguage()
        {
            CultureInfo culture = systemUICulture ?? CultureInfo.CurrentUICulture;
            return culture.TwoLetterISOLanguageName == "ru" ? Languages.Русский : Languages.en_US;
        }
    }
}
