namespace JalriVo
{
    public partial class DynamicSeatSorterByDistance
    {
        /// <summary>
        /// Sorts seats so that the one right after <paramref name="betterSeatNmb"/> comes first and
        /// that seat itself last.
        /// </summary>
        public DynamicSeatSorterByDistance(int betterSeatNmb, int tableSize)
        {
            BetterSeatNmb = betterSeatNmb;
            TableSize = tableSize;
        }
    }
}
