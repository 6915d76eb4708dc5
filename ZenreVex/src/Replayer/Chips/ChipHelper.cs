using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Replayer.Chips
{
    /// <summary>
    /// Breaks an amount into the profile's chip denominations and stacks them into heaps.
    /// </summary>
    public static class ChipHelper
    {
        /// <summary>
        /// Largest denominations first; a remainder below the smallest chip is not shown.
        /// </summary>
        public static List<ReplayerChip> GetChips(double amount, List<ReplayerChip> denominations)
        {
            var chips = new List<ReplayerChip>();
            if (denominations == null) return chips;
            foreach (var chip in denominations.Where(x => x.Value > 0).OrderByDescending(x => x.Value))
            {
                while (amount >= chip.Value - 0.00001)
                {
                    chips.Add(chip);
                    amount -= chip.Value;
                }
            }
            return chips;
        }

        /// <summary>
        /// One heap per denomination, split at maxChipsInHeap, at most maxHeaps heaps.
        /// </summary>
        public static List<List<ReplayerChip>> GetChipHeaps(List<ReplayerChip> chips, int maxHeaps, int maxChipsInHeap)
        {
            var heaps = new List<List<ReplayerChip>>();
            foreach (var group in chips.GroupBy(x => x.Value))
            {
                var list = group.ToList();
                for (int i = 0; i < list.Count && heaps.Count < maxHeaps; i += maxChipsInHeap)
                    heaps.Add(list.Skip(i).Take(maxChipsInHeap).ToList());
            }
            return heaps;
        }
    }
}
