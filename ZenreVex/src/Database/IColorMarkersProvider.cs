using ZenreVex.Model;

namespace ZenreVex.Database
{
    public interface IColorMarkersProvider
    {
        /// <summary>
        /// The marker the user put on the player or alias, or null.
        /// </summary>
        ColorMarker GetMarkerSetByUser(PlayerAliasKey key);

        /// <summary>
        /// Sets the user's marker (null removes it) and publishes ColorMarkerChanged.
        /// </summary>
        void SetMarker(PlayerAliasKey key, ColorMarker marker);
    }
}
