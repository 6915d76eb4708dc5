namespace ZenreVex.PokerMaster
{
    /// <summary>
    /// Finds the table window of the emulator process that carries a PokerMaster connection; each
    /// emulator has its own provider.
    /// </summary>
    public abstract class TableHwndProvider
    {
        /// <summary>
        /// Whether the process is the emulator this provider knows.
        /// </summary>
        public abstract bool CanProvide(int processId);

        public abstract nint LoadItem(int processId);
    }
}
