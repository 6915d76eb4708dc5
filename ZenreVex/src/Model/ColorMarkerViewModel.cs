using Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A colour marker as shown beside a player.
    /// </summary>
    public class ColorMarkerViewModel : ObservableObject
    {
        public ColorMarkerViewModel(ColorMarker marker)
        {
            Marker = marker;
        }

        public ColorMarker Marker { get; }

        public string Name => Marker?.Name;

        public string Color => Marker?.Color;
    }
}
