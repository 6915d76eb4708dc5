namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// State of the hand in a room-state message, in the order a hand goes through them. Two sets
    /// of names are in use for the same states; an alias has the value of its twin.
    /// </summary>
    public enum HandStates
    {
        /// <summary>
        /// A new hand is ready: seats are known, nothing is paid yet.
        /// </summary>
        ROOM_GAME_STATE_GameStart = 1,
        STATE_GAMS_READY = ROOM_GAME_STATE_GameStart,

        /// <summary>
        /// Cards are being dealt; nothing is paid yet.
        /// </summary>
        STATE_GAME_DELACAT = 2,

        /// <summary>
        /// The hand is under way and waits for players: dealer and blind roles are assigned, but
        /// the stacks still hold the blinds and antes.
        /// </summary>
        ROOM_GAME_STATE_GameWait = 3,
        STATE_GAMEING = ROOM_GAME_STATE_GameWait,

        /// <summary>
        /// The table or room of the receiving player changed.
        /// </summary>
        GameRoomChange = 4,

        /// <summary>
        /// A betting round starts.
        /// </summary>
        RoundStart = 5,

        /// <summary>
        /// Pots are settled: the message carries the pot results.
        /// </summary>
        ROOM_GAME_STATE_Result = 6,
        GAME_STATE_SETTLE = ROOM_GAME_STATE_Result,
        Finish = ROOM_GAME_STATE_Result,

        /// <summary>
        /// Cards are shown; the last state of a hand.
        /// </summary>
        ROOM_GAME_STATE_SHOWCARD = 7,
        GAME_STATE_SHOWDOWN = ROOM_GAME_STATE_SHOWCARD,
        ShowDown = ROOM_GAME_STATE_SHOWCARD
    }
}
