using System.Collections.Generic;
using System.Windows;
using Common;
using ZenreVex.DataView;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// The two boards of a run-it-twice hand; the first run lies where the board is, the second
    /// one card height below.
    /// </summary>
    public class ReplayerRunItTwiceBoardViewModel : ObservableObject
    {
        public List<Card> FirstRunCards { get; }
        public List<Card> SecondRunCards { get; }

        private double cardWidth;
        public double CardWidth { get => cardWidth; set { cardWidth = value; RaisePropertyChanged(); } }

        private double cardHeight;
        public double CardHeight { get => cardHeight; set { cardHeight = value; RaisePropertyChanged(); } }

        private Point firstRunStartPoint;
        public Point FirstRunStartPoint { get => firstRunStartPoint; set { firstRunStartPoint = value; RaisePropertyChanged(); } }

        private Point secondRunStartPoint;
        public Point SecondRunStartPoint { get => secondRunStartPoint; set { secondRunStartPoint = value; RaisePropertyChanged(); } }

        public ReplayerRunItTwiceBoardViewModel(ReplayerRunItTwiceBoardState state)
        {
            FirstRunCards = state.FirstRunCards;
            SecondRunCards = state.SecondRunCards;
        }

        /// <summary>
        /// Without a profile the layout is left as it was. Width is a fraction of the replayer
        /// width: BoardCardWidth 0.05 at 1000 px gives a 50 px card. The second run starts at the
        /// same X, one card height lower.
        /// </summary>
        public void OnReplayerSizeChanged(Size size, ReplayerProfile profile)
        {
            if (profile == null) return;
            CardWidth = profile.BoardCardWidth * size.Width;
            CardHeight = CardWidth * CardView.HeightToWidthRatio;
            FirstRunStartPoint = profile.BoardTopLeftCorner.Scale(size.Width, size.Height);
            SecondRunStartPoint = new Point(FirstRunStartPoint.X, FirstRunStartPoint.Y + CardHeight);
        }
    }
}
