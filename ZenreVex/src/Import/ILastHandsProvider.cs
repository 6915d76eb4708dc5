using System.Collections.Generic;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
	/// <summary>A player's (or an alias's) last stored hands.</summary>
	public interface ILastHandsProvider
	{
		/// <summary>Newest first, at most count.</summary>
		IEnumerable<Hand> GetLastHands(PlayerAliasKey key, int count);
	}
}
