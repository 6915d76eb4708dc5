/*
 * Holds a named, protobuf-serializable array of flags indexed by hand number, and HitsHand reports
 * whether a given hand is in the range.
 */
using System;
using System.Windows;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class PreflopRangeGroup
    {
        [ProtoMember(1)]
        public bool[] PreflopRange;

        [ProtoMember(3)]
        public string Name = "";

        public PreflopRangeGroup()
        {
        }

        public bool HitsHand(int handNumber)
        {
            // A group with no array includes no hand.
            if (PreflopRange == null)
                return false;

            // A number past the end throws rather than returning false.
            if (handNumber >= PreflopRange.Length)
                throw new InvalidOperationException(string.Format("HandNumber {0} out of PreflopRange array with length {1}", handNumber, PreflopRange.Length));
            return PreflopRange[handNumber];
        }
    }
}
