using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>Which HUD or popup profile a game type uses.</summary>
    public interface IProfileForGametypeProvider
    {
        /// <returns>the id of the game type's profile of type T, or of the first stored one when it has none (0 when there is none at all)</returns>
        int GetProfileId<T>(GameTypeOption gameType) where T : MultiEntity;
    }
}
