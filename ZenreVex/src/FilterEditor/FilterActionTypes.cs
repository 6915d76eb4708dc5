namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The actions the filter editor offers to add to a row: the player's own or a villain's.
    /// </summary>
    public enum FilterActionTypes
    {
        PlayerFold,
        PlayerCheck,
        PlayerCall,
        PlayerBet,
        PlayerRaise,
        VillainFold,
        VillainCheck,
        VillainCall,
        VillainBet,
        VillainRaise
    }
}
