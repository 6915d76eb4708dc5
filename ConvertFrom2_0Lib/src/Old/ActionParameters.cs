namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// The 2.0 action parameters (keys of ActionInFilter.Pars), numbered in this order (no first-commit file fixes
    /// the values). The first five were renamed in the new enum; the others carry over by name.
    /// </summary>
    public enum ActionParameters
    {
        IsFirstOnStreet,
        IsLastOnStreet,
        IsLastInRoundOnStreet,
        IsFirstHerosActionOnStreet,
        IsLastHerosActionOnStreet,
        AmountInBBLeft,
        AmountInBBRight,
        AmountToPotLeft,
        AmountToPotRight,
        PlayersLeftInHandLeft,
        PlayersLeftInHandRight,
        StacksizeInBBLeft,
        StacksizeInBBRight,
        IsFirstRaiseOnStreet,
        IsFish,
        IsReg,
        OnlyAllin,
        ExcludeAllin
    }
}
