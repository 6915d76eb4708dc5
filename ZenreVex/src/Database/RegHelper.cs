/*
 * Decides whether a player or an alias counts as a regular and caches the answers in two
 * dictionaries, one keyed by nickname and room and one by alias id, both guarded by a single lock.
 * An alias is judged by summing its players' hands on the regular side and on the other side. Both
 * caches are dropped when the game-type config singleton changes, and single entries are evicted
 * when a color marker changes.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using System.Collections.Generic;

namespace ZenreVex.Database
{
	public class RegHelper : IRegHelper
	{
		private PlayersBaseStatsRepository _playersBaseStatsRepository;

		private IColorMarkersProvider _colorMarkersProvider;

		public Dictionary<NicknameRoom, bool> _cache;

		public Dictionary<int, bool> _aliasCache;

		public object _lockObject;

		public RegHelper()
		{
			_lockObject = new object();
			_cache = new Dictionary<NicknameRoom, bool>();
			_aliasCache = new Dictionary<int, bool>();
			_playersBaseStatsRepository = Workflow.Get<PlayersBaseStatsRepository>();
			Workflow.EventAggregator.GetEvent<global::Common.CompositeEvents.SingletonChanged<ConfigGameTypes>>().Subscribe(OnConfigGameTypesChanged);
			Workflow.EventAggregator.GetEvent<ColorMarkerChanged>().Subscribe(OnColorMarkerChanged);
		}

		/// <summary>
		/// Resolved on first use rather than in the constructor.
		/// </summary>
		private IColorMarkersProvider ColorMarkersProvider => _colorMarkersProvider ?? (_colorMarkersProvider = Workflow.Get<IColorMarkersProvider>());

		public bool IsReg(string nickname, Rooms room, GameTypeOption gameTypeOption)
		{
			lock (_lockObject)
			{
				NicknameRoom key = nickname.ToNicknameRoom(room);
				if (!_cache.TryGetValue(key, out var value))
				{
					// Hero names return true before anything is cached, so they are checked again
					// on every call.
					if (ConfigRooms.I.GetHeroname(room) == nickname || ConfigHeronames.I.IsHero(nickname, room))
					{
						return true;
					}
					// A marker set by the user takes precedence over the stats rule.
					ColorMarker markerSetByUser = ColorMarkersProvider.GetMarkerSetByUser(nickname.ToNicknameRoom(room).ToPlayerAliasKey());
					if (markerSetByUser != null)
					{
						value = markerSetByUser.IsReg;
					}
					else
					{
						// Blocks until the repository has loaded players; a player with no stats
						// is then treated as not a regular.
						_playersBaseStatsRepository.WaitLoadingPlayers();
						BaseStats baseStats = _playersBaseStatsRepository.Get(nickname, room);
						value = baseStats != null && gameTypeOption.FishRegOption.IsReg(baseStats);
					}
					// The key holds only nickname and room, so the answer for the first
					// gameTypeOption is reused for other options until the cache is cleared.
					_cache.Add(key, value);
					return value;
				}
				return value;
			}
		}

		public bool IsReg(int aliasId, GameTypeOption gameTypeOption)
		{
			lock (_lockObject)
			{
				if (_aliasCache.TryGetValue(aliasId, out var value))
				{
					return value;
				}
				// An unknown alias id returns false and is not cached.
				PlayerAlias entity = aliasId.GetEntity<PlayerAlias>();
				if (entity == null)
				{
					return false;
				}
				int fishHands = 0;
				int regHands = 0;
				foreach (NicknameRoom player in entity.Players)
				{
					// This nested call takes the same lock again, which Monitor allows on the
					// thread that already holds it.
					bool isReg = IsReg(player.Nickname, player.Room, gameTypeOption);
					BaseStats baseStats = _playersBaseStatsRepository.Get(player.Nickname, player.Room);
					if (isReg)
					{
						regHands += baseStats?.Hands ?? 0;
					}
					else
					{
						fishHands += baseStats?.Hands ?? 0;
					}
				}
				// Ties go to regular. Regular players with 300 hands against others with 200 give
				// true, and an alias whose players all lack stats (0 against 0) also gives true.
				value = regHands >= fishHands;
				_aliasCache.Add(aliasId, value);
				return value;
			}
		}

		public void RemoveFromCache(PlayerAliasKey playerAliasKey)
		{
			if (playerAliasKey.IsAlias)
			{
				RemoveFromCache(playerAliasKey.AliasId);
			}
			else
			{
				RemoveFromCache(playerAliasKey.SinglePlayer);
			}
		}

		public void RemoveFromCache(int aliasId)
		{
			lock (_lockObject)
			{
				_aliasCache.RemoveIfExists(aliasId);
			}
		}

		public void RemoveFromCache(NicknameRoom player)
		{
			lock (_lockObject)
			{
				_cache.RemoveIfExists(player);
			}
		}

		/// <summary>
		/// Both the nickname cache and the alias cache are cleared here.
		/// </summary>
		private void OnConfigGameTypesChanged(ConfigGameTypes configGameTypes)
		{
			lock (_lockObject)
			{
				_cache.Clear();
				_aliasCache.Clear();
			}
		}

		private void OnColorMarkerChanged(ColorMarkerChangedEventArgs args)
		{
			RemoveFromCache(args.PlayerAliasKey);
		}
	}
}
