using System.Collections.Generic;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
	/// <summary>The stored hands whose statistics are not built yet.</summary>
	public interface IUnbuiltHandsProvider
	{
		int UnbuiltHandsCount { get; }

		/// <summary>In the order they were stored, with IdInDatabase set; hands that can't be parsed are left out.</summary>
		IEnumerable<Hand> GetUnbuiltHands();
	}
}
