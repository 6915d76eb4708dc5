using System.Collections.Concurrent;
using System.Windows.Media;

namespace Common
{
    /// <summary>
    /// Frozen brushes by their colour text, so each colour is parsed once and shared.
    /// </summary>
    public class BrushCache
    {
        public static readonly BrushCache Default = new BrushCache();

        private readonly ConcurrentDictionary<string, Brush> _brushes = new ConcurrentDictionary<string, Brush>();

        public Brush GetBrush(string color)
        {
            return _brushes.GetOrAdd(color, x => x.ToBrush(1));
        }
    }
}
