using System;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>Building statistics from a hand failed; the hand is attached.</summary>
    public class HandHandlingException : Exception
    {
        public readonly Hand Hand;

        public HandHandlingException(Hand hand, Exception innerException)
            : base($"Failed to handle hand #{hand?.GameNumber} (id {hand?.IdInDatabase}): {innerException.Message}", innerException)
        {
            Hand = hand;
        }
    }
}
