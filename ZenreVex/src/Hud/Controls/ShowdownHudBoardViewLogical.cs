using System.Windows;
using ZenreVex.DataView;
using ZenreVex.Poker;

namespace ZenreVex.Hud.Controls
{
    /// <summary>The board of the last showdown at the table, shown in the middle of the HUD.</summary>
    public class ShowdownHudBoardViewLogical : FrameworkElementLogical
    {
        public readonly Board Board;
        public readonly HudDeltaParams HudDeltaParams;

        public ShowdownHudBoardViewLogical(Board board, StatisticsViewContext context, HudDeltaParams hudDeltaParams)
        {
            Board = board;
            HudDeltaParams = hudDeltaParams;
        }

        public override FrameworkElement GetRootView() => SetProperties(ShowdownCardsHelper.Plate(ShowdownCardsHelper.CardsPanel(Board.Cards)));
    }
}
