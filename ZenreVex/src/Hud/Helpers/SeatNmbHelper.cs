/*
 * Rotates 1-based seat numbers around a table of the given size.
 */
namespace ZenreVex.Hud.Helpers
{
    public class SeatNmbHelper
    {
        public static int Offset(int initialSeatNmb, int tableSize, int offset)
        {
            int resultNmb;
            resultNmb = initialSeatNmb - offset;
            // Only one wrap is applied, so the result lands in 1..tableSize only when
            // initialSeatNmb - offset lies between 1 - tableSize and 2 × tableSize. Example: seat
            // 2, size 6, offset 3 gives -1, which wraps to 5.
            if (resultNmb > tableSize)
                resultNmb -= tableSize;
            else if (resultNmb <= 0)
                resultNmb += tableSize;

            return resultNmb;
        }
    }
}
