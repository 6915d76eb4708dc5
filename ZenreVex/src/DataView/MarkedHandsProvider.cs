using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Keeps the marked hands as "room:game number" lines in Config\MarkedHands.txt; each change is
    /// written at once.
    /// </summary>
    public class MarkedHandsProvider : IMarkedHandsProvider
    {
        private readonly HashSet<string> marked = new HashSet<string>();

        public static string FilePath => Directories.Config + @"\MarkedHands.txt";

        public MarkedHandsProvider Load()
        {
            lock (marked)
            {
                marked.Clear();
                if (File.Exists(FilePath))
                    marked.UnionWith(File.ReadAllLines(FilePath).Where(x => x.Length > 0));
            }
            return this;
        }

        public void Mark(Hand hand)
        {
            lock (marked)
                if (marked.Add(Key(hand)))
                    Save();
        }

        public void Unmark(Hand hand)
        {
            lock (marked)
                if (marked.Remove(Key(hand)))
                    Save();
        }

        public bool IsHandMarked(Hand hand)
        {
            lock (marked)
                return marked.Contains(Key(hand));
        }

        private static string Key(Hand hand)
        {
            // Room is stored as its enum number, so renumbering Rooms detaches the marks already
            // saved.
            return (int)hand.Room + ":" + hand.GameNumber;
        }

        private void Save()
        {
            Directory.CreateDirectory(Directories.Config);
            // The whole file is rewritten from the set, under the caller's lock.
            File.WriteAllLines(FilePath, marked);
        }
    }
}
