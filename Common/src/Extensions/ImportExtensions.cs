using System.IO;

namespace Common
{
    public static class ImportExtensions
    {
        /// <summary>The file name with its extension, without the folders.</summary>
        public static string GetJustFileName(this string path) => Path.GetFileName(path);
    }
}
