using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// A player's built statistics, or null when the player has none.
    /// </summary>
    public interface IPlayerStatisticsDataProvider
    {
        PlayerStatisticsData GetPsd(NicknameRoom player);
    }
}
