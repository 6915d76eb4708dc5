namespace ZenreVex.DataModel
{
    /// <summary>
    /// A statistics cache was emptied to free memory: the managed memory in use before and after.
    /// </summary>
    public class MemoryEventArgs
    {
        public long BytesBefore;

        public long BytesAfter;
    }
}
