namespace Common
{
    /// <summary>
    /// Shows the progress of the program's start (the splash screen).
    /// </summary>
    public interface ILoadStatusObserver
    {
        void OnStatusChanged(string status);

        /// <summary>
        /// The vendor server cannot be reached; loading waits and retries.
        /// </summary>
        void OnConnectionLost();

        void OnReconnected();
    }
}
