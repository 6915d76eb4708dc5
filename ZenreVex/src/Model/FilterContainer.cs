/*
 * Carries one filter identifier through protobuf serialization.
 */
using Newtonsoft.Json;
using ProtoBuf;

namespace ZenreVex.Model
{
	[ProtoContract]
	public class FilterContainer
	{
		/// <summary>
		/// Tag 1 identifies this field in already serialized data.
		/// </summary>
		[ProtoMember(1)]
		public int FilterId;
	}
}
