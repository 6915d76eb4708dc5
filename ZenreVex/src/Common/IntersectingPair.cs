/*
 * Pairs element slots and prints the first two as "a x b".
 */
using System.Collections.Generic;

namespace ZenreVex.Common
{
	public class IntersectingPair
	{
		public List<ElementSlot> Slots;

		public override string ToString()
		{
			// Throws if Slots holds fewer than two entries.
			return this.Slots[0] + " x " + this.Slots[1];
		}
	}
}
