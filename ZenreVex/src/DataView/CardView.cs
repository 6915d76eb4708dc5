using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A card picture: rank and suit on a white face, the suit in its colour; its height follows
    /// from its width by the playing-card aspect ratio.
    /// </summary>
    public class CardView : Border
    {
        /// <summary>A poker card is 3.5 by 2.5 inches.</summary>
        public const double HeightToWidthRatio = 3.5 / 2.5;

        public const double DefaultWidth = 20;

        public CardView()
        {
        }

        public CardView(Card card)
        {
            Width = DefaultWidth;
            Height = DefaultWidth * HeightToWidthRatio;
            Background = Brushes.White;
            CornerRadius = new CornerRadius(2);
            Child = new TextBlock
            {
                Text = card.ToString(),
                FontWeight = FontWeights.Bold,
                Foreground = GetSuitBrush(card.Suit),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
        }

        public static Brush GetSuitBrush(Suits suit)
        {
            switch (suit.ToString().ToLowerInvariant()[0])
            {
                case 'h': return Brushes.Red;
                case 'd': return Brushes.Blue;
                case 'c': return Brushes.Green;
                default: return Brushes.Black;
            }
        }
    }
}
