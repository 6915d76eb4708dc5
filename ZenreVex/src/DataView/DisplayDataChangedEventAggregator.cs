using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Tells the HUD's cells of a player that what he has done in the hand changed (keyed by player
    /// only: data id 0, no game type).
    /// </summary>
    public class DisplayDataChangedEventAggregator : PlayerDataEventAggregator<PlayerDynamicDisplayData>
    {
        public void Publish(PlayerDynamicDisplayData displayData)
        {
            OnDataChanged(displayData.Player, 0, (GameType)null, displayData);
        }
    }
}
