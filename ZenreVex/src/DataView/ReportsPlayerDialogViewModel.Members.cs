using System;
using System.Collections.ObjectModel;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public partial class ReportsPlayerDialogViewModel
    {
        /// <summary>
        /// These auto-properties raise no change notification.
        /// </summary>
        public string Name { get; set; }
        public bool NoteExists { get; set; }
        public string GameType { get; set; }
        public string StackRange { get; set; }
        public double DepositsTotal { get; set; }
        public DateTime DateStart { get; set; }
        public DateTime DateEnd { get; set; }
        public string Note { get; set; }
        public Rooms? PokerRoom { get; set; }
        public string DisplayNameAttribs { get; set; }
        /// <summary>
        /// Getter-only: callers fill or clear the collection but never replace it.
        /// </summary>
        public ObservableCollection<PlayerGroup> Groups { get; } = new ObservableCollection<PlayerGroup>();
        public string Hud { get; set; }
        public int DominationCount { get; set; }
        public string BbbRatio { get; set; }
        /// <summary>
        /// The range filters are fixed instances. Their left and right values raise change
        /// notifications themselves.
        /// </summary>
        public DoubleRangeFilter BbbAsVpipFilter { get; } = new DoubleRangeFilter();
        public DoubleRangeFilter BbbAsPfrFilter { get; } = new DoubleRangeFilter();
        public bool RemoveAnonymous { get; set; }
        public int MinHands { get; set; }
    }

    public class PlayerGroup : ObservableObject
    {
        private bool isChecked;

        public string GroupId { get; set; }

        public bool IsChecked
        {
            get => isChecked;
            set
            {
                // Raises the change even when the value is the same.
                isChecked = value;
                RaisePropertyChanged();
            }
        }
    }

    /// <summary>
    /// A left-right pick on a scale up to MaxValue; InfValue is the value shown as "no limit".
    /// </summary>
    public class DoubleRangeFilter : ObservableObject
    {
        private double leftValue;
        private double rightValue;

        /// <summary>
        /// InfValue and MaxValue raise no change notification, unlike LeftValue and RightValue.
        /// </summary>
        public double InfValue { get; set; }

        public double MaxValue { get; set; }

        public double LeftValue
        {
            get => leftValue;
            set
            {
                leftValue = value;
                RaisePropertyChanged();
            }
        }

        public double RightValue
        {
            get => rightValue;
            set
            {
                rightValue = value;
                RaisePropertyChanged();
            }
        }
    }
}
