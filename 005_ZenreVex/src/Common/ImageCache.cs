using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace ZenreVex.Common
{
    /// <summary>
    /// Images read from files once and kept, frozen, by path. (Held as object, so that the cache
    /// itself loads where WPF's imaging is absent.)
    /// </summary>
    public class ImageCache
    {
        private readonly Dictionary<string, object> images = new Dictionary<string, object>();

        public BitmapImage GetImage(string path)
        {
            lock (images)
            {
                if (!images.TryGetValue(path, out var image))
                    images[path] = image = Load(path);
                return (BitmapImage)image;
            }
        }

        private static BitmapImage Load(string path)
        {
            var image = new BitmapImage();
            image.BeginInit();
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.UriSource = new Uri(path);
            image.EndInit();
            image.Freeze();
            return image;
        }
    }
}
