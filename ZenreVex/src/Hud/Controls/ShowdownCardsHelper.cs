using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZenreVex.Poker;

namespace ZenreVex.Hud.Controls
{
    /// <summary>Cards of the last showdown as text on a dark plate, one colour per suit.</summary>
    internal static class ShowdownCardsHelper
    {
        public static StackPanel CardsPanel(IEnumerable<Card> cards)
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (var card in cards)
                panel.Children.Add(new Border
                {
                    Background = Brushes.White,
                    CornerRadius = new CornerRadius(2),
                    Margin = new Thickness(1),
                    Padding = new Thickness(2, 0, 2, 0),
                    Child = new TextBlock { Text = card.RankAbbreviation + SuitSign(card.Suit), Foreground = SuitBrush(card.Suit), FontWeight = FontWeights.Bold }
                });
            return panel;
        }

        public static Border Plate(UIElement child) => new Border
        {
            Background = new SolidColorBrush(Color.FromArgb(0xB0, 0x20, 0x20, 0x20)),
            CornerRadius = new CornerRadius(3),
            Padding = new Thickness(2),
            Child = child
        };

        private static string SuitSign(Suits suit) => suit == Suits.Hearts ? "♥" : suit == Suits.Diamonds ? "♦" : suit == Suits.Clubs ? "♣" : "♠";

        private static Brush SuitBrush(Suits suit) => suit == Suits.Hearts ? Brushes.Red : suit == Suits.Diamonds ? Brushes.Blue : suit == Suits.Clubs ? Brushes.Green : Brushes.Black;
    }
}
