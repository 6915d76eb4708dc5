using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// A player's built statistics, empty ones when the player has none.
    /// </summary>
    public interface IPlayerStatisticsDataProvider
    {
        PlayerStatisticsData GetPsd(NicknameRoom player);
    }
}
