namespace ZenreVex.Model
{
    /// <summary>
    /// Holds one filter by id; 0 means none.
    /// </summary>
    public interface IFilterContainer
    {
        int FilterId { get; set; }
    }
}
