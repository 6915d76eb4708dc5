using System;
using Microsoft.Win32;

namespace Common
{
    public static class DotNetVersionHelper
    {
        /// <summary>
        /// True when .NET Framework 4.6 or later is installed: the Release value of the v4 Full key is
        /// 393295 or more (4.6 RC gives 393295). Under Mono there is no such key; Mono runs 4.x code.
        /// </summary>
        public static bool Is46RCOrHigher()
        {
            if (Type.GetType("Mono.Runtime") != null)
                return true;
            using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32)
                       .OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"))
            {
                object release = key?.GetValue("Release");
                return release != null && (int)release >= 393295;
            }
        }
    }
}
