// The PresentationCore type that the editor view models' signatures name, for the tests under Mono.
namespace System.Windows.Input
{
    public class KeyEventArgs : EventArgs
    {
        public KeyEventArgs(Key key)
        {
            Key = key;
        }

        public Key Key { get; }

        public bool Handled { get; set; }
    }
}

namespace System.Windows.Media.Imaging
{
    /// <summary>
    /// Only so that the types naming it (ImageCache) load; it decodes nothing.
    /// </summary>
    public class BitmapImage
    {
        public BitmapCacheOption CacheOption { get; set; }

        public Uri UriSource { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public void Freeze()
        {
        }
    }

    public enum BitmapCacheOption
    {
        Default,
        OnDemand,
        OnLoad,
        None
    }
}
