/*
 * Orders received packets by ascending sequence number; a lower number sorts first, equal numbers
 * compare as zero.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JalriVo;

namespace ZenreVex.Common;

public class PacketComparerBySequenceNmb : IComparer<PacketReceivedEventArgs>
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public int Compare(PacketReceivedEventArgs x, PacketReceivedEventArgs y)
	{
		return x.SequenceNumber.CompareTo(y.SequenceNumber);
	}
}
