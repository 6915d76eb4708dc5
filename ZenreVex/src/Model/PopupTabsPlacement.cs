namespace ZenreVex.Model
{
    public enum PopupTabsPlacement
    {
        /// <summary>
        /// Values are numbered by position; append new ones to keep the existing numbers.
        /// </summary>
        TopLeft,
        BottomLeft,
        LeftTop
    }
}
