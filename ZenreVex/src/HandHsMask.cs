/*
 * Holds per-street hand-value and board masks, plus an integer preflop cards mask, as public
 * fields with no behavior.
 */
using ZenreVex.Model;

namespace ZenreVex
{
    /// <summary>
    /// Mask of hand values and board masks.
    /// </summary>
    public class HandHsMask
    {
        public HandValues FlopHandValueMask;
        public HandValues TurnHandValueMask;
        public HandValues RiverHandValueMask;

        public FlopBoard FlopBoardMask;
        public TurnBoard TurnBoardMask;
        public RiverBoard RiverBoardMask;

        public int PreflopCardsMask;

        /// <summary>
        /// Sets nothing, so every field keeps its default value.
        /// </summary>
        public HandHsMask()
        {
        }
    }
}
