namespace ZenreVex.Common
{
    /// <summary>
    /// A block of grid positions: first column (X) and row (Y), and how many columns and rows.
    /// </summary>
    public struct IntRect
    {
        public IntRect(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public int X { get; }

        public int Y { get; }

        public int Width { get; }

        public int Height { get; }
    }
}
