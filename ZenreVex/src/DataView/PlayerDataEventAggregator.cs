/*
 * Routes per-player data updates to callbacks keyed by data id, player alias and game type.
 * Subscribe stores each callback, wrapped in a WeakDelegate, under that key. Derived classes call
 * OnDataChanged to invoke every callback stored under the matching key, and any callback whose
 * invoke reports false is dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public class PlayerDataEventAggregator<T>
	{
		protected readonly Dictionary<DataKey, List<WeakDelegate>>Subscribers =
			new Dictionary<DataKey, List<WeakDelegate>>();

		/// <summary>
		/// Serves as the dictionary key through default struct equality, so a callback fires only
		/// when all three fields equal the ones it subscribed with.
		/// </summary>
		protected struct DataKey
		{
			public int Dataid;
			public PlayerAliasKey Player;
			public GameType GameType;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Subscribe(int dataId, NicknameRoom player, GameType gameType, Action<T> action)
		{
			Subscribe(dataId, PlayerAliasKey.FromSinglePlayer(player), gameType, action);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Subscribe(int dataId, PlayerAliasKey player, GameType gameType, Action<T> action)
		{
			Subscribers.AddOrAddToList(new DataKey { Dataid = dataId, Player = player, GameType = gameType},
				new WeakDelegate(action));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnDataChanged(NicknameRoom player, int dataId, GameType gameType, T dataObject)
		{
			OnDataChanged(PlayerAliasKey.FromSinglePlayer(player), dataId, gameType, dataObject);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnDataChanged(PlayerAliasKey player, int dataId, GameType gameType,  T dataObject)
		{
			// Updates for a player whose title CroupierData.IsNick rejects are ignored entirely.
			if (CroupierData.IsNick(player.TitleUncachedOrThrow))
			{
				var key = new DataKey { Player=player, Dataid = dataId, GameType= gameType };

				if (Subscribers.TryGetValue(key, out var delegates))
				{
					// Iterates over a copy so that removing entries from delegates inside the loop
					// does not break enumeration.
					foreach (var del in delegates.ToList())
					{
						var ret = true;

						del.Invoke(ref ret, dataObject);

						if (!ret)
						{
							delegates.Remove(del);
						}
					}
				}
			}
		}
	}
}
