using System.IO;

namespace Common
{
    public static class DirectoryHelper
    {
        public static void CreateIfNotExists(string directory)
        {
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);
        }

        /// <summary>
        /// Deletes the folder with everything in it.
        /// </summary>
        public static void DeleteIfExists(string directory)
        {
            if (Directory.Exists(directory))
                Directory.Delete(directory, true);
        }

        /// <summary>
        /// The absolute path of the folder that holds the file.
        /// </summary>
        public static string GetDirectoryAbsolutePath(string filePath)
        {
            return Path.GetDirectoryName(Path.GetFullPath(filePath));
        }
    }
}
