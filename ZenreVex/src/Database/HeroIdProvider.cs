using System;
using System.Collections.Generic;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// The short id of each hero (table heroes), under which statistics versus that hero are kept;
    /// a hero seen for the first time gets the next id.
    /// </summary>
    public class HeroIdProvider
    {
        private readonly Dictionary<NicknameRoom, HeroFromDatabase> heroes = new Dictionary<NicknameRoom, HeroFromDatabase>();

        public byte GetHeroId(NicknameRoom hero)
        {
            lock (heroes)
            {
                if (!heroes.TryGetValue(hero, out var row))
                    heroes.Add(hero, row = LoadOrAdd(hero));
                return row.HeroId;
            }
        }

        private static HeroFromDatabase LoadOrAdd(NicknameRoom hero)
        {
            using (var connection = ConnectionProvider.Open())
            {
                var id = connection.Scalar("SELECT heroid FROM heroes WHERE nickname = @p0 AND room_id = @p1 ORDER BY id LIMIT 1", hero.Nickname, (short)hero.Room)
                         ?? connection.Scalar("INSERT INTO heroes (nickname, room_id, heroid) SELECT @p0, @p1, COALESCE(MAX(heroid), 0) + 1 FROM heroes RETURNING heroid",
                             hero.Nickname, (short)hero.Room);
                return new HeroFromDatabase { Nickname = hero.Nickname, Room = hero.Room, HeroId = Convert.ToByte(id) };
            }
        }
    }
}
