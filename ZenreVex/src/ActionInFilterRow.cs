/*
 * Stores a list of ActionInFilter entries with an ActionsHash string, plus two helpers that return
 * fixed booleans.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ZenreVex.Model;

namespace ZenreVex
{
	public class ActionInFilterRow
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ActionInFilterRow()
		{
		}

		internal static bool ReturnTrue()
		{
			return true;
		}

		internal static bool ReturnFalse()
		{
			return false;
		}

		/// <summary>
		/// Not initialized here, so it stays null until a caller assigns it.
		/// </summary>
		public List<ActionInFilter> Actions;

		public string ActionsHash;
	}
}
