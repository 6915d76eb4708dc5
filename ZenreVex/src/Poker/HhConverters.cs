using ZenreVex.Common;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Tools that convert a room's hand histories into a format the program imports.
    /// </summary>
    public enum HhConverters
    {
        [Name("Planet Converter")]
        PlanetConverter = 1,

        [Name("Kings Converter")]
        KingsConverter = 2
    }
}
