using System;

namespace ClientServerCommon
{
    /// <summary>Receives the percentage of the update installer downloaded so far (on the creating thread's context).</summary>
    public class DownloadProgressObserver : Progress<int>
    {
    }
}
