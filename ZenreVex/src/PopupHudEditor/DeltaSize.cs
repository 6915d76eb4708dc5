namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// One resize or move step: the shift of the origin and the change of the size.
    /// </summary>
    public class DeltaSize
    {
        public DeltaSize(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; }

        public double Y { get; }

        public double Width { get; }

        public double Height { get; }

        /// <summary>
        /// Every part times k; k = -1 gives the step that undoes this one.
        /// </summary>
        public DeltaSize GetMultiplied(double k)
        {
            return new DeltaSize(X * k, Y * k, Width * k, Height * k);
        }
    }
}
