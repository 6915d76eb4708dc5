namespace ZenreVex.Database
{
    /// <summary>
    /// Quick notes on hands; DatabaseModule registers it. It gets its members with the notes views
    /// that call them.
    /// </summary>
    public class QuickNotesService
    {
    }
}
