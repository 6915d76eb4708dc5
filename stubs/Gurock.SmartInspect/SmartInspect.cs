// Stand-in for the SmartInspect logger (Gurock.SmartInspect), which no package registry serves: only the members this project calls.
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Gurock.SmartInspect
{
    /// <summary>
    /// The logger that sessions write through. While Enabled, each line goes as text to the file
    /// named by the file(filename="...") protocol of Connections; other protocols (pipe(), ...)
    /// and the file options maxsize and rotate are ignored.
    /// </summary>
    public class SmartInspect
    {
        private static readonly Regex FileProtocol = new Regex(@"(?:^|,)\s*file\s*\(((?:""[^""]*""|[^"")])*)\)", RegexOptions.IgnoreCase);
        private static readonly Regex FileNameOption = new Regex(@"(?:^|,)\s*filename\s*=\s*(?:""([^""]*)""|([^,\s]*))", RegexOptions.IgnoreCase);
        private static readonly Encoding FileEncoding = new UTF8Encoding(false);

        private readonly object writeLock = new object();
        private string connections;
        private string fileName;

        internal SmartInspect(string appName)
        {
            AppName = appName;
        }

        public string AppName { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// A list of protocols such as pipe(), file(filename="C:\logs\log.sil", maxsize="10MB").
        /// Setting it picks the file name out of the file protocol; without one, nothing is
        /// written.
        /// </summary>
        public string Connections
        {
            get { return connections; }
            set
            {
                string name = null;
                Match file = FileProtocol.Match(value ?? string.Empty);
                if (file.Success)
                {
                    Match option = FileNameOption.Match(file.Groups[1].Value);
                    if (option.Success)
                        name = option.Groups[1].Success ? option.Groups[1].Value : option.Groups[2].Value;
                }

                lock (writeLock)
                {
                    connections = value;
                    fileName = string.IsNullOrEmpty(name) ? null : name;
                }
            }
        }

        /// <summary>
        /// Appends one line: timestamp, level, application, session, text. The directory is
        /// created when missing. A failed write is dropped, as logging must not break the caller.
        /// </summary>
        internal void Write(Session session, Level level, string text)
        {
            if (!Enabled)
                return;

            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}\t{1}\t{2}\t{3}\t{4}{5}",
                DateTime.Now, level, AppName, session.Name, text, Environment.NewLine);

            lock (writeLock)
            {
                if (fileName == null)
                    return;

                try
                {
                    string directory = Path.GetDirectoryName(Path.GetFullPath(fileName));
                    if (!string.IsNullOrEmpty(directory))
                        Directory.CreateDirectory(directory);
                    File.AppendAllText(fileName, line, FileEncoding);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
