using System.IO;
using System.Linq;

namespace Common
{
    public static class FileHelper
    {
        private static readonly char[] RestrictedFileNameChars = "<>:\"/\\|?*".ToCharArray();

        /// <summary>
        /// Makes sure the folder that is to hold the file exists.
        /// </summary>
        public static void CreateIfNotExists(string path)
        {
            var directory = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);
        }

        /// <summary>
        /// True when the first character after any byte order mark and white space is '&lt;'.
        /// </summary>
        public static bool IsInXmlFormat(string path)
        {
            using (var reader = new StreamReader(path, true))
            {
                int c;
                while ((c = reader.Read()) != -1 && char.IsWhiteSpace((char)c))
                {
                }

                return c == '<';
            }
        }

        /// <summary>
        /// Replaces the characters that a Windows file name may not hold with '_'.
        /// </summary>
        public static string ReplaceRestrictedCharsInFileName(string fileName)
        {
            return new string(fileName.Select(c => c < ' ' || RestrictedFileNameChars.Contains(c) ? '_' : c).ToArray());
        }
    }
}
