namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// State of a player in the hand.
    /// </summary>
    public enum UserGameStates
    {
        /// <summary>
        /// Seated, waiting for the next hand.
        /// </summary>
        STATE_WAIT,
        /// <summary>
        /// In the hand, no chips put in yet on this street.
        /// </summary>
        STATE_PLAY,
        /// <summary>
        /// In the hand, has put chips in on this street.
        /// </summary>
        STATE_CHIP,
        /// <summary>
        /// Done with the hand.
        /// </summary>
        STATE_FINISH,
        STATE_LEAVE,
        STATE_OFFLINE,
        STATE_PLAY_VOICE,
        STATE_POPCARD
    }
}
