/*
 * Serializable, protobuf-tagged data that pairs a Range with a color string.
 */
using System;
using System.Runtime.CompilerServices;
using ZenreVex.Common;

namespace ZenreVex.Model
{
	[Serializable]
	[ProtoBuf.ProtoContract]
	public class ColorRange
	{
		[ProtoBuf.ProtoMember(1)]
		public Range Range;
		[ProtoBuf.ProtoMember(2)]
		public string Color;
	}
}
