/*
 * Adds the default Omaha game types to the game type config after this update, unless an Omaha
 * type already exists.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex
{
    public class Update3_2_1_208 : IUpdateStartupHandler
    {
        public string Version      => "3.2.1.208";



        public void OnUpdatedFirstRun()
        {
            if (ConfigGameTypes.I.GameTypes.Any(x => x.GameType.IsOmaha))
                return;

            foreach (GameTypeOption gameType in new ConfigGameTypes().Default().GameTypes.Where(x => x.GameType.IsOmaha))
            {
                // Ids are checked against the current list, which includes types added earlier in
                // this loop.
                gameType.Id = IdHelper.GenerateUniqueShortId(ConfigGameTypes.I.GameTypes.ToList(x => x.Id));
                ConfigGameTypes.I.GameTypes.Add(gameType);
            }

            ConfigGameTypes.I.Save();
        }
    }
}
