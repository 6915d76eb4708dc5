using System;
using ZenreVex.Config;

namespace ZenreVex.Common
{
    /// <summary>
    /// Where entities of a type are stored: the folder Config\&lt;type name&gt; of the data folder,
    /// files "&lt;id&gt;.&lt;type name&gt;", pack files "&lt;id&gt;.l&lt;type name&gt;" (names lower-case).
    /// </summary>
    public static class PathsProvider
    {
        /// <summary>
        /// Starts with '\', relative to the data folder.
        /// </summary>
        public static string GetRelativeDir<T>() => GetRelativeDir(typeof(T));

        public static string GetAbsoluteDir<T>() => GetAbsoluteDir(typeof(T));

        public static string GetExtension<T>() => GetExtension(typeof(T));

        public static string GetExtensionLocked<T>() => GetExtensionLocked(typeof(T));

        public static string GetRelativeDir(Type type) => "\\Config\\" + type.Name;

        public static string GetAbsoluteDir(Type type) => Directories.Root + GetRelativeDir(type);

        public static string GetExtension(Type type) => "." + type.Name.ToLowerInvariant();

        public static string GetExtensionLocked(Type type) => ".l" + type.Name.ToLowerInvariant();
    }
}
