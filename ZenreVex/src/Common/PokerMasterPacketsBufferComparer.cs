/*
 * Orders received packets by ascending sequence number, but rejects a null argument with
 * ArgumentNullException before comparing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JalriVo;

namespace ZenreVex.Common;

public class PokerMasterPacketsBufferComparer : IComparer<PacketReceivedEventArgs>
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public int Compare(PacketReceivedEventArgs x, PacketReceivedEventArgs y)
	{
		// x is checked before y, so when both are null the exception names x.
		if (x == null)
		{
			throw new ArgumentNullException("x");
		}
		if (y == null)
		{
			throw new ArgumentNullException("y");
		}
		return x.SequenceNumber.CompareTo(y.SequenceNumber);
	}
}
