using System;

namespace ZenreVex.Live
{
    /// <summary>
    /// Stores the text hand history of a live hand.
    /// </summary>
    public interface ILiveHandsSaver
    {
        void SaveLiveHh(string hh, DateTime datePlayer, string tableName, string roomName);
    }
}
