namespace Common.Enums
{
    /// <summary>
    /// The way a side panel slides out of view.
    /// </summary>
    public enum CollapsingDirections
    {
        LeftToRight,
        RightToLeft,
        TopToBottom,
        BottomToTop
    }
}
