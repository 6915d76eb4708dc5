using System;
using System.IO;

namespace Common
{
    /// <summary>
    /// Hands every object saved in an older format to a conversion, for data that a refactoring left behind.
    /// </summary>
    public static class RefactoredObjectConverter
    {
        /// <summary>
        /// Loads each file with the extension in the directory through saveLoad (which knows the older contracts)
        /// and passes the object to convert; with deleteConverted the file is deleted once converted. No directory,
        /// nothing to do. A failure stops the run, so later files stay unconverted.
        /// </summary>
        public static void ConvertAll<T>(string directory, string extension, Action<T> convert, bool deleteConverted, SaveLoadObjectProto saveLoad)
        {
            if (!Directory.Exists(directory))
                return;

            foreach (string file in Directory.GetFiles(directory, "*" + extension))
            {
                convert(saveLoad.LoadObject<T>(file));

                if (deleteConverted)
                    File.Delete(file);
            }
        }
    }
}
