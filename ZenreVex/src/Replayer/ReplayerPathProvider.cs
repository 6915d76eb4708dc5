/*
 * Holds replayer theme locations as static strings: a themes folder under the config directory,
 * plus file and folder names to append to it.
 */
using System.Runtime.CompilerServices;
using ZenreVex.Config;

namespace ZenreVex.Replayer
{
    public class ReplayerPathProvider
    {
        /// <summary>
        /// Set once when the class is first used, from Directories.Config plus backslash-separated
        /// subfolders.
        /// </summary>
        public static string ThemesDir = Directories.Config + "\\Replayer\\Themes";
        /// <summary>
        /// Each relative entry starts with a backslash, so it can be appended directly onto a
        /// directory string.
        /// </summary>
        public static string BackgroundRelativePath ="\\Background.png";
        public static string TableRelativePath = "\\Table.png";
        public static string TableForegroundRelativePath = "\\TableForeground.png";
        public static string PlayerSeatRelativePath = "\\Seat.png";
        public static string BorderRelativePath = "\\border.png";
        public static string ChipsRelativeDir = "\\chips";
        public static string ReplayerProfileRelativePath = "\\ReplayerProfile.cg";
        public static string ChipFileName = "d.png";
    }
}
