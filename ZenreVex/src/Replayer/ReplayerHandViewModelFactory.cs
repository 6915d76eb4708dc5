using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZenreVex.ParseAndProcess;
using ZenreVex.Replayer.Chips;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Sets a replayer view model up for a hand: its states (one per action, street and
    /// showdown), the default look, and the first state shown.
    /// </summary>
    public static class ReplayerHandViewModelFactory
    {
        public static ReplayerHandViewModel Create(Hand hand, string playerOnPrefferedSeat)
        {
            var vm = new ReplayerHandViewModel
            {
                Hand = hand,
                TableSize = hand.TableSize,
                NicknameOnPrefferedSeat = playerOnPrefferedSeat ?? hand.Heroname,
                ReplayerProfile = CreateDefaultProfile(),
                HandStates = ReplayerHandStatesBuilder.Build(hand)
            };
            vm.SetHandState(vm.HandStates[0], false);
            vm.CurrentHandStateIndex = 0;
            return vm;
        }

        /// <summary>Chip denominations and the layout, as fractions of the replayer's size.</summary>
        public static ReplayerProfile CreateDefaultProfile()
        {
            return new ReplayerProfile
            {
                Chips = new List<double> { 0.01, 0.05, 0.25, 1, 5, 25, 100, 500, 1000, 5000, 25000, 100000 }
                    .Select(x => new ReplayerChip { Value = x }).ToList(),
                MaxChipHeapsInPot = 6,
                MaxChipHeapsInBet = 3,
                MaxChipsInHeap = 10,
                BoardCardWidth = 0.06,
                BoardTopLeftCorner = new Point(0.33, 0.42),
                PotTopLeftCorner = new Point(0.45, 0.34),
                PotChipsStartPoint = new Point(0.45, 0.58),
                ChipWidth = 0.025,
                ColorMarkerWidth = 0.02
            };
        }
    }
}
