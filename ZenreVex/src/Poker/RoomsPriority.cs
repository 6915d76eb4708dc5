namespace ZenreVex.Poker
{
    /// <summary>
    /// Only two levels; Low is the enum's default value (0).
    /// </summary>
    public enum RoomsPriority
    {
        Low,
        High
    }
}
