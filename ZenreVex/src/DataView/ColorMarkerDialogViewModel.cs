using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Picks the colour marker of a player: the markers of the settings plus "none"; picking one
    /// sets it for the player and tells the owner.
    /// </summary>
    public class ColorMarkerDialogViewModel
    {
        private readonly IColorMarkersProvider provider = Workflow.Get<IColorMarkersProvider>();

        public PlayerAliasKey Player { get; }
        public List<ColorMarkerViewModel> Markers { get; }

        public event Action<ColorMarker> ColorMarkerChanged;

        public ColorMarkerDialogViewModel(PlayerAliasKey player, GameTypeOption gameType, StatisticsViewContext context)
        {
            Player = player;
            Markers = new[] { new ColorMarker { Name = "none" } }.Concat(ConfigColorMarkers.I.ColorMarkers)
                .Select(x => new ColorMarkerViewModel(x)).ToList();
        }

        public ICommand SetMarkerCommand => new RelayCommand<ColorMarkerViewModel>(x => SetMarker(x?.Marker));

        /// <summary>A marker without colour removes the player's marker.</summary>
        public void SetMarker(ColorMarker marker)
        {
            ColorMarker value = marker?.Color == null ? null : marker;
            provider.SetMarker(Player, value);
            ColorMarkerChanged?.Invoke(value);
        }
    }
}
