namespace ZenreVex.Model
{
    /// <summary>
    /// One of the fixed preflop diagram sizes: Edge is a cell's edge length.
    /// </summary>
    public class PreflopDiagramSize
    {
        public int Id;
        public double Edge;
        public bool ShowGridLines;
        public bool ShowCardMarkers;
        /// <summary>Rounding of the diagram's corners; 0 for square ones.</summary>
        public double CornerRadius;
    }
}
