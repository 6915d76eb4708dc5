using System;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// The language the user chose; without a choice the program follows the system language.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigLanguage : SingleFileObject<ConfigLanguage>
    {
        private static ConfigLanguage instance;

        /// <summary>
        /// Null when the user has not chosen a language.
        /// </summary>
        [ProtoMember(1)]
        public Languages? CustomLanguage;

        /// <summary>
        /// The language in use: the chosen one, else the system's.
        /// </summary>
        public Languages Language => CustomLanguage ?? LanguageHelper.GetDefaultLanguage();

        public static ConfigLanguage I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigLanguage().Load()); }
    }
}
