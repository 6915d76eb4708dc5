/*
 * Builds folder paths under Root, the startup working directory; each getter recomputes, so
 * reassigning Root moves Config and Images.
 */
using System;

namespace ZenreVex.Config
{
    public class Directories
    {
        public static string Root = Environment.CurrentDirectory;

        public static string Config
        {
            get { return Root + @"\Config"; }
        }

        public static string Images
        {
            get { return Config + @"\Images"; }
        }
    }
}
