namespace ZenreVex.Model
{
    public enum HandStrengthOperators
    {
        /// <summary>
        /// Stored by number, so reordering changes what saved operators mean.
        /// </summary>
        And,
        Or,
        Not,
        AndNot,
        OrNot
    }
}
