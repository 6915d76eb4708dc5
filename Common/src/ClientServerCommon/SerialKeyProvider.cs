using System;
using System.IO;

namespace ClientServerCommon
{
    /// <summary>
    /// The serial key the user bought, kept as a Guid in Config\SerialKey.txt under the program's
    /// working folder; null without one (the program then runs on the trial).
    /// </summary>
    public static class SerialKeyProvider
    {
        public static string FilePath => Path.Combine(Environment.CurrentDirectory, "Config", "SerialKey.txt");

        public static Guid? SerialKey
        {
            get
            {
                Guid key;
                return File.Exists(FilePath) && Guid.TryParse(File.ReadAllText(FilePath).Trim(), out key) ? key : (Guid?)null;
            }
        }
    }
}
