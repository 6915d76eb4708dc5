using System.Collections.Generic;
using System.Linq;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public static class HeronameProviderFactory
    {
        public static IHeronameProvider GetHeronameProvider(Rooms room) => new ConfigHeronameProvider();

        /// <summary>
        /// The hero is the player set as the room's hero in the settings, or else one learned from
        /// the imported hands.
        /// </summary>
        private class ConfigHeronameProvider : IHeronameProvider
        {
            public string GetHeroname(Rooms room, List<string> nicknames) =>
                nicknames.FirstOrDefault(x => x == ConfigRooms.I.GetHeroname(room)) ??
                nicknames.FirstOrDefault(x => ConfigHeronames.I.IsHero(x, room));
        }
    }
}
