using System;
using System.Linq;
using Common;
using ZenreVex.Config;
using ZenreVex.Model;

namespace ZenreVex.Database
{
    public class ColorMarkersProvider : IColorMarkersProvider
    {
        private readonly ColorMarkersRepository colorMarkersRepository;
        private readonly AliasColorMarkersRepository aliasColorMarkersRepository;
        private readonly IRegHelper regHelper;

        public ColorMarkersProvider(ColorMarkersRepository colorMarkersRepository, AliasColorMarkersRepository aliasColorMarkersRepository, IRegHelper regHelper)
        {
            this.colorMarkersRepository = colorMarkersRepository;
            this.aliasColorMarkersRepository = aliasColorMarkersRepository;
            this.regHelper = regHelper;
        }

        /// <summary>
        /// A marker id whose marker no longer exists in the settings gives null.
        /// </summary>
        public ColorMarker GetMarkerSetByUser(PlayerAliasKey key)
        {
            Guid? id = key.IsAlias ? aliasColorMarkersRepository.Get(key.AliasId) : colorMarkersRepository.Get(key.SinglePlayer);
            return id.HasValue ? ConfigColorMarkers.I.Find(id.Value) : null;
        }

        public ColorMarker GetMarker(PlayerAliasKey key, GameTypeOption gameTypeOption)
        {
            var marker = GetMarkerSetByUser(key);
            if (marker != null)
                return marker;
            bool isReg = key.IsAlias
                ? regHelper.IsReg(key.AliasId, gameTypeOption)
                : regHelper.IsReg(key.SinglePlayer.Nickname, key.SinglePlayer.Room, gameTypeOption);
            return ConfigColorMarkers.I.ColorMarkers.FirstOrDefault(x => x.IsReg == isReg && x.Color != null);
        }

        public void SetMarker(PlayerAliasKey key, ColorMarker marker)
        {
            if (key.IsAlias)
                aliasColorMarkersRepository.Set(key.AliasId, marker?.Id);
            else
                colorMarkersRepository.Set(key.SinglePlayer, marker?.Id);
            Workflow.EventAggregator.GetEvent<ColorMarkerChanged>().Publish(new ColorMarkerChangedEventArgs { PlayerAliasKey = key, ColorMarker = marker });
        }
    }
}
