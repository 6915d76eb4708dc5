namespace ZenreVex.Common
{
    /// <summary>
    /// The shared image cache the data views register and hold (the badge view); nothing reads
    /// an image through it yet.
    /// </summary>
    public class ImageCache
    {
    }
}
