using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import.Deals.Hands
{
	/// <summary>
	/// Keeps the last auto-imported hands of each table; a table window is matched by its title,
	/// which holds the table name.
	/// </summary>
	public class HandsOnTableProvider : IHandsOnTableProvider
	{
		private const int MaxHandsPerTable = 100;
		private readonly Dictionary<string, List<Hand>> handsByTable = new Dictionary<string, List<Hand>>();

		public HandsOnTableProvider()
		{
			Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(Add);
		}

		public void Add(Hand hand)
		{
			if (string.IsNullOrEmpty(hand.TableName))
				return;
			lock (handsByTable)
			{
				if (!handsByTable.TryGetValue(hand.TableName, out var hands))
					handsByTable[hand.TableName] = hands = new List<Hand>();
				hands.Insert(0, hand);
				if (hands.Count > MaxHandsPerTable)
					hands.RemoveAt(MaxHandsPerTable);
			}
		}

		/// <summary>Newest first; empty when no table name is in the window's title.</summary>
		public List<Hand> GetLastHandsOnTable(IntPtr tableHwnd)
		{
			var title = WinApiHelper.GetWindowTitle(tableHwnd) ?? "";
			lock (handsByTable)
				return handsByTable.Where(x => title.Contains(x.Key)).SelectMany(x => x.Value)
					.OrderByDescending(x => x.DatePlayed).ToList();
		}

		public bool HasHandsOnTable(IntPtr tableHwnd)
		{
			return GetLastHandsOnTable(tableHwnd).Count > 0;
		}
	}
}
