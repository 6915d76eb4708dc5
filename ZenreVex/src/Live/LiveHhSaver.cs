/*
 * Appends each hand-history text to a text file chosen by room, date and table under Directory. A
 * lock serializes every save, and an IOException gets one retry after a short pause.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Common;
using JalriVo.LiveActions;

namespace ZenreVex.Live
{
    public class LiveHhSaver : ILiveHandsSaver
    {
        /// <summary>
        /// Root folder that every built path is placed under, joined with a backslash.
        /// </summary>
        public string Directory;

        /// <summary>
        /// Shared by all SaveLiveHh calls so that two appends to the same file cannot interleave.
        /// </summary>
        private object _syncObject = new object();

        public void SaveLiveHh(string hh, DateTime datePlayer, string tableName, string roomName)
        {
            lock (_syncObject)
            {
                // Month and day are not zero-padded, so room R, month 3, day 7 and table T give
                // Directory\R\<year>\3\7\T.txt.
                var path = $"{Directory}\\{BuildPath(hh, datePlayer, tableName, roomName)}";

                try
                {
                    path.GetDirFromPath().CreateIfNotExists();

                    // An existing file gets two line breaks before the new text, so entries stay
                    // separated. A new file starts with the text alone.
                    if (File.Exists(path))
                        File.AppendAllText(path, Environment.NewLine + Environment.NewLine + hh);
                    else
                        File.AppendAllText(path, hh);
                }
                catch (IOException)
                {
                    // A single retry after blocking for 100 ms while the lock is still held. A
                    // second IOException propagates to the caller.
                    Task.Delay(100).Wait();
                    path.GetDirFromPath().CreateIfNotExists();

                    if (File.Exists(path))
                        File.AppendAllText(path, Environment.NewLine + Environment.NewLine + hh);
                    else
                        File.AppendAllText(path, hh);
                }
            }
        }

        private static string BuildPath(string text, DateTime dateUtc, string tableName, string roomName)
        {
            return $"{roomName}\\{dateUtc.Year}\\{dateUtc.Month}\\{dateUtc.Day}\\{tableName}.txt";
        }
    }
}
