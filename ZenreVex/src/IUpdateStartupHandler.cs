namespace ZenreVex
{
    /// <summary>
    /// Work to do once on the first start of a program version; UpdateFirstRunner runs it.
    /// </summary>
    public interface IUpdateStartupHandler
    {
        /// <summary>
        /// The version whose first start runs the handler, e.g. "3.2.1.208".
        /// </summary>
        string Version { get; }

        void OnUpdatedFirstRun();
    }
}
