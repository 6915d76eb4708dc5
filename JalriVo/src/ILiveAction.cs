namespace JalriVo
{
    /// <summary>
    /// One event of a live hand (start, deal, action, summary, shown cards, end).
    /// </summary>
    public interface ILiveAction
    {
        ILiveAction Clone();
    }
}
