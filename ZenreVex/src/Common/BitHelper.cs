namespace ZenreVex.Common
{
    public static class BitHelper
    {
        /// <summary>The <paramref name="count"/> bits of <paramref name="value"/> from bit <paramref name="offset"/> up.</summary>
        public static int GetBits(this int value, int count, int offset) => (value >> offset) & ((1 << count) - 1);

        /// <summary>
        /// Writes the low <paramref name="count"/> bits of <paramref name="bits"/> into <paramref name="value"/> at
        /// <paramref name="offset"/>; the other bits of value stay as they are.
        /// </summary>
        public static int SetBits(int value, int bits, int count, int offset)
        {
            int mask = ((1 << count) - 1) << offset;
            return (value & ~mask) | ((bits << offset) & mask);
        }
    }
}
