using System;
using System.Reflection;
using ClientServerCommon;

namespace Common
{
    /// <summary>
    /// The running program's version, and the version facts the update server answered.
    /// </summary>
    public static class VersionProvider
    {
        /// <summary>
        /// The version of the program (the entry assembly; this library's when there is none).
        /// </summary>
        public static Version VersionString => (Assembly.GetEntryAssembly() ?? typeof(VersionProvider).Assembly).GetName().Version;

        public static VersionInfo VersionInfo { get; set; }
    }
}
