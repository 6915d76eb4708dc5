namespace ZenreVex.DataView
{
    /// <summary>
    /// A card picture; its height follows from its width by the playing-card aspect ratio.
    /// </summary>
    public class CardView
    {
        /// <summary>A poker card is 3.5 by 2.5 inches.</summary>
        public const double HeightToWidthRatio = 3.5 / 2.5;
    }
}
