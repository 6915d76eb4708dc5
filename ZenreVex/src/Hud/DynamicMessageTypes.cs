namespace ZenreVex.Hud
{
    public enum DynamicMessageTypes
    {
        StartHand,
        Action,
        Deal
    }
}
