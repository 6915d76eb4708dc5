namespace JalriVo
{
    /// <summary>
    /// Values are numbered from 0 in this order, so Fold is the default value.
    /// </summary>
    public enum ActionType
    {
        Fold,
        Check,
        Call,
        Bet,
        Raise
    }
}
