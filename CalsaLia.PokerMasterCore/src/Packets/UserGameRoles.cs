namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// Blind role of a player in the hand (the dealer is a separate flag). Two sets of names are in
    /// use; an alias has the value of its twin (GAND is the straddle).
    /// </summary>
    public enum UserGameRoles
    {
        USER_GAME_ROLE_NONE = 0,

        USER_GAME_ROLE_SMALL_BLIND = 1,
        SMALL_BLIND = USER_GAME_ROLE_SMALL_BLIND,

        USER_GAME_ROLE_BIG_BLIND = 2,
        BIG_BLIND = USER_GAME_ROLE_BIG_BLIND,

        USER_GAME_ROLE_STRADDLE = 3,
        GAND = USER_GAME_ROLE_STRADDLE
    }
}
