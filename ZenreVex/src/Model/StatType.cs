namespace ZenreVex.Model
{
    /// <summary>
    /// Stat ids with a meaning of their own; ST_CategoryDummy (0) stands for "no stat", e.g. a cell
    /// whose colour depends on no other stat.
    /// </summary>
    public static class StatType
    {
        public const int ST_CategoryDummy = 0;
    }
}
