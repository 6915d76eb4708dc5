namespace ZenreVex.Config
{
    public enum Languages
    {
        /// <summary>
        /// Order fixes the values: en_US is 0, Русский is 1.
        /// </summary>
        en_US,
        Русский
    }
}
