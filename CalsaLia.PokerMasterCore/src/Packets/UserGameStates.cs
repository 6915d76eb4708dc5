namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// State of a player in the hand. Some states tell the player's last action (see
    /// PacketsExtensions.ToAction); STATE_ACT says only that the player acted on this street, so
    /// the amounts must tell how (check, bet or raise).
    /// </summary>
    public enum UserGameStates
    {
        /// <summary>
        /// Waits for the action to reach him.
        /// </summary>
        STATE_WAIT,
        /// <summary>
        /// In the hand, has not acted on this street.
        /// </summary>
        STATE_PLAY,
        /// <summary>
        /// Put in the chips to match the top bet (a call).
        /// </summary>
        STATE_CHIP,
        /// <summary>
        /// Done with the hand (folded).
        /// </summary>
        STATE_FINISH,
        STATE_LEAVE,
        STATE_OFFLINE,
        STATE_PLAY_VOICE,
        STATE_POPCARD,
        /// <summary>
        /// Acted on this street: a check, bet or raise, which the message does not tell apart.
        /// </summary>
        STATE_ACT
    }
}
