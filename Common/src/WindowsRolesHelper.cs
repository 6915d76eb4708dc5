using System;
using System.Security.Principal;

namespace Common
{
    public static class WindowsRolesHelper
    {
        /// <summary>
        /// True when the process runs with the Administrator role. Outside Windows there are no
        /// Windows roles; there the check is whether the process runs as root.
        /// </summary>
        public static bool IsAdministrator()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return Environment.UserName == "root";
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}
