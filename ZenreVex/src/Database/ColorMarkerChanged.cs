using Microsoft.Practices.Prism.Events;
using ZenreVex.Model;

namespace ZenreVex.Database
{
    /// <summary>
    /// Published after the user sets or removes the marker of a player or alias.
    /// </summary>
    public class ColorMarkerChanged : CompositePresentationEvent<ColorMarkerChangedEventArgs>
    {
    }

    public class ColorMarkerChangedEventArgs
    {
        public PlayerAliasKey PlayerAliasKey;

        /// <summary>
        /// Null when the marker was removed.
        /// </summary>
        public ColorMarker ColorMarker;
    }
}
