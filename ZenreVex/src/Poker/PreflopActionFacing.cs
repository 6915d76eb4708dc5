namespace ZenreVex.Poker
{
    /// <summary>What a player faces preflop, read from the action stamp before him.</summary>
    public enum PreflopActionFacing
    {
        Unopened,
        BlindPostersOutOfQueue,
        OneLimper,
        TwoOrMoreLimpers,
        OneRaise,
        RaiseAndOneCall,
        RaiseAndTwoOrMoreCalls,
        TwoRaises,
        Other
    }
}
