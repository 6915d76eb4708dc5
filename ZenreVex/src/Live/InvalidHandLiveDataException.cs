using System;

namespace ZenreVex.Live
{
    /// <summary>
    /// A received frame can't be reconciled with the live state of the hand.
    /// </summary>
    public class InvalidHandLiveDataException : Exception
    {
        public InvalidHandLiveDataException(string message) : base(message)
        {
        }
    }
}
