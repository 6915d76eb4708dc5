using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZenreVex.DataView;
using ZenreVex.Hud.Entities;

namespace ZenreVex.Hud.Controls
{
    /// <summary>
    /// The cards a player showed at the last showdown, at his seat, with his all-in equity when the
    /// money went in before the river.
    /// </summary>
    public class ShowdownHudSeatViewLogical : FrameworkElementLogical
    {
        public readonly ShowdownSeatHudInfo SeatInfo;
        public readonly HudDeltaParams HudDeltaParams;

        public ShowdownHudSeatViewLogical(int seatNmb, StatisticsViewContext context, HudDeltaParams hudDeltaParams, ShowdownSeatHudInfo seatInfo)
        {
            SeatInfo = seatInfo;
            HudDeltaParams = hudDeltaParams;
        }

        public override FrameworkElement GetRootView()
        {
            var panel = ShowdownCardsHelper.CardsPanel(SeatInfo.Cards.Cards);
            if (SeatInfo.AllinEquity.HasValue)
                panel.Children.Add(new TextBlock
                {
                    Text = (SeatInfo.AllinEquity.Value * 100).ToString("0", CultureInfo.InvariantCulture) + "%",
                    Foreground = Brushes.White,
                    Margin = new Thickness(3, 0, 1, 0),
                    VerticalAlignment = VerticalAlignment.Center
                });
            var plate = ShowdownCardsHelper.Plate(panel);
            plate.ToolTip = SeatInfo.Nickname;
            return SetProperties(plate);
        }
    }
}
