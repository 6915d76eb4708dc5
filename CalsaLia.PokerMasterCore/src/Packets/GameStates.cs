namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// Other names of the hand states that come before any chips are paid, usable as case labels
    /// in a switch on a HandStates value.
    /// </summary>
    public static class GameStates
    {
        public const HandStates STATE_GAMS_READY = HandStates.STATE_GAMS_READY;
        public const HandStates STATE_GAME_DELACAT = HandStates.STATE_GAME_DELACAT;
        public const HandStates STATE_GAMEING = HandStates.STATE_GAMEING;
    }
}
