using System;
using Common;
using ZenreVex.Config;
using ZenreVex.Model;

namespace ZenreVex.Database
{
    /// <summary>
    /// Keeps a marker id per single player or per alias, each kind in its own repository. The
    /// marker itself is looked up in the settings.
    /// </summary>
    public class ColorMarkersProvider : IColorMarkersProvider
    {
        private readonly ColorMarkersRepository colorMarkersRepository;
        private readonly AliasColorMarkersRepository aliasColorMarkersRepository;

        public ColorMarkersProvider(ColorMarkersRepository colorMarkersRepository, AliasColorMarkersRepository aliasColorMarkersRepository, IRegHelper regHelper)
        {
            this.colorMarkersRepository = colorMarkersRepository;
            this.aliasColorMarkersRepository = aliasColorMarkersRepository;
        }

        /// <summary>
        /// A marker id whose marker no longer exists in the settings gives null.
        /// </summary>
        public ColorMarker GetMarkerSetByUser(PlayerAliasKey key)
        {
            Guid? id = key.IsAlias ? aliasColorMarkersRepository.Get(key.AliasId) : colorMarkersRepository.Get(key.SinglePlayer);
            return id.HasValue ? ConfigColorMarkers.I.Find(id.Value) : null;
        }

        public void SetMarker(PlayerAliasKey key, ColorMarker marker)
        {
            // A null marker is passed on as a null id.
            if (key.IsAlias)
                aliasColorMarkersRepository.Set(key.AliasId, marker?.Id);
            else
                colorMarkersRepository.Set(key.SinglePlayer, marker?.Id);
            // The event is published after storing, also when the marker is cleared.
            Workflow.EventAggregator.GetEvent<ColorMarkerChanged>().Publish(new ColorMarkerChangedEventArgs { PlayerAliasKey = key, ColorMarker = marker });
        }
    }
}
